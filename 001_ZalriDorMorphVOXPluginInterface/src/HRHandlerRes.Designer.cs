using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ZalriDor.MorphVOX.PluginInterface
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class HRHandlerRes
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal HRHandlerRes()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("HRHandlerRes", typeof(HRHandlerRes).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string MISSING_FUNC
        {
            get { return ResourceManager.GetString("MISSING_FUNC", resourceCulture); }
        }

        internal static string MISSING_FUNC_TITLE
        {
            get { return ResourceManager.GetString("MISSING_FUNC_TITLE", resourceCulture); }
        }
    }
}
