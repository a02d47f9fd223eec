// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): editor-only markers, inert at run time.
using System;

namespace Sirenix.OdinInspector
{
    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    public sealed class ShowIfAttribute : Attribute
    {
        public string Condition;

        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }
    }
}
