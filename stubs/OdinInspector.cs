// Stand-in for Odin Inspector's attributes, written for this project (not its code): editor attributes
// that do nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string group) { }
    }

    public class RequiredAttribute : Attribute { }
    public class AssetsOnlyAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class ButtonAttribute : Attribute { }
}
