/*
 * Looks up a text by key in Resource_en using its Culture; a missing key gives null.
 */
using BRARENEX.Common.LangUtility;

namespace BRARENEX.Common
{
    /// <summary>
    /// 多语言文本
    /// </summary>
    public class LangHelper
    {
        public static string Get(string key)
        {
            return Resource_en.ResourceManager.GetString(key, Resource_en.Culture);
        }
    }
}
