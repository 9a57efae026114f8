// Stands in for PlayMaker's variable types (HutongGames.PlayMaker): a value an action reads or writes, set from a
// plain value where the action gives a default. As PlayMaker's serializer does, the FSM gives each action field of
// these types that is still null a variable holding the type's default.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable { }

    public class FsmString : NamedVariable
    {
        public string Value = "";
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value;
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value;
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;
    }

    public class FsmEnum : NamedVariable
    {
        public System.Enum Value;
    }
}
