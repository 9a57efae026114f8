/*
 * Mixes numbers, text, arrays and a nested dictionary for the serialization test.
 */
using System.Collections.Generic;

namespace zaltanix.json
{
  /// <summary>
  /// Model that TestSerializeJson serializes.
  /// </summary>
  public class TestJsonModel
  {
      public int value1;
      public string value2;
      public float value3;
      /// <summary>
      /// JsonConvert writes each int key as a property name, so key 3 becomes property "3".
      /// </summary>
      public Dictionary<int, TestJsonModelInternal> internalDictionary;

      public class TestJsonModelInternal
      {
          public int[] otherValue1;
          public string[] otherValue2;
      }
  }
}
