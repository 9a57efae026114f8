/*
 * Integration test that builds a fixed nested model, serializes it with the IJsonSystem resolved
 * from the scene's Zenject container, and passes only if the output matches SERIALIZED_JSON
 * character for character. Start runs DoTest once. CreateModel is static, so the same model can be
 * built without an instance of the component.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using zaltanix.json;

[IntegrationTest.DynamicTest("TestJson")]
[IntegrationTest.Timeout(2.0f)]
public class TestSerializeJson : MonoBehaviour
{
    public IJsonSystem jsonSystem;
    /// <summary>
    /// Expected text. Because the check is a plain string compare, key order, number formatting
    /// such as 3.5 and the absence of whitespace all have to match. The int dictionary keys appear
    /// as the JSON string keys "0", "1" and "2".
    /// </summary>
    public const string SERIALIZED_JSON = "{\"value1\":1,\"value2\":\"hola que tal\",\"value3\":3.5,\"internalDictionary\":{\"0\":{\"otherValue1\":[0],\"otherValue2\":[\"adios0\"]},\"1\":{\"otherValue1\":[0,1],\"otherValue2\":[\"adios0\",\"adios1\"]},\"2\":{\"otherValue1\":[0,1,2],\"otherValue2\":[\"adios0\",\"adios1\",\"adios2\"]}}}";
    public TestSerializeJson() { }
    void Start()
    {
        DoTest();
    }

    public void DoTest ()
    {
        // Requires a SceneContext in the scene: FindObjectOfType returns null otherwise, and the
        // next line throws.
        SceneContext sceneContext = FindObjectOfType<SceneContext>();
        DiContainer container = sceneContext.Container;
        jsonSystem = container.Resolve<IJsonSystem>();



        TestJsonModel testJsonModel = CreateModel();
        string serializedModel = jsonSystem.SerializeObject(testJsonModel);

        if (serializedModel == SERIALIZED_JSON)
        {    
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }

    public static TestJsonModel CreateModel()
    {
        TestJsonModel testJsonModel = new TestJsonModel();
        testJsonModel.value1 = 1;
        testJsonModel.value2 = "hola que tal";
        // 3.5 is exactly representable as a float, so it serializes as 3.5 with no rounding
        // digits.
        testJsonModel.value3 = 3.5f;
        testJsonModel.internalDictionary = new Dictionary<int, TestJsonModel.TestJsonModelInternal>();

        // Entry i holds i + 1 values, so i = 2 gives otherValue1 [0,1,2] and otherValue2 adios0 to
        // adios2, matching the last object in SERIALIZED_JSON.
        for (int i = 0; i < 3; i++)
        {
            TestJsonModel.TestJsonModelInternal testJsonModelInternal = new TestJsonModel.TestJsonModelInternal();
            int testValues = i + 1;
            testJsonModelInternal.otherValue1 = new int[testValues];
            testJsonModelInternal.otherValue2 = new string[testValues];

            for (int j = 0; j < testValues; j++)
            {
                testJsonModelInternal.otherValue1[j] = j;
                testJsonModelInternal.otherValue2[j] = "adios" + j;
            }

            testJsonModel.internalDictionary.Add(i, testJsonModelInternal);
        }


        return testJsonModel;
    }

}
