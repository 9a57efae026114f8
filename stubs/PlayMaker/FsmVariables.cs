// Stands in for PlayMaker's variable types (HutongGames.PlayMaker): a value an action reads or writes, set from a
// plain value where the action gives a default.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmString
    {
        public string Value;
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmBool
    {
        public bool Value;
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public class FsmInt
    {
        public int Value;
    }

    public class FsmFloat
    {
        public float Value;
    }

    public class FsmVector2
    {
        public Vector2 Value;
    }

    public class FsmVector3
    {
        public Vector3 Value;
    }

    public class FsmGameObject
    {
        public GameObject Value;
    }

    public class FsmEnum
    {
        public System.Enum Value;
    }
}
