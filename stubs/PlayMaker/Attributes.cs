// Stands in for PlayMaker's inspector attributes (HutongGames.PlayMaker); the stand-in has no editor, so they only mark.
using System;

namespace HutongGames.PlayMaker
{
    public enum UIHint
    {
        None,
        Variable
    }

    public class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }

    public class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    public class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { }
    }
}
