/*
 * Lang holds a static Chinese-to-English lookup and a current language, and Tr returns the Chinese
 * text in Chinese mode and the English match otherwise. Init fills the lookup by reading
 * config/LanguagePack.xml under the startup path into LanguagePackage pairs. The pairs are
 * flattened into an alternating Chinese, English list and passed to Lang.Add, so Init must run
 * before Tr can translate anything. Setting Nation picks one of two culture names and applies it
 * to the current thread's UI culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CommonLib;

namespace SFCModule.Utility
{
    /// <summary>
    /// 语言EN和CH转换
    /// </summary>
    public class LanguagePackage
    {
        public string CH_String
        {
            get;
            set;
        }

        public string EN_String
        {
            get;
            set;
        }

        public void ReadLanguagePackXML()
        {
            List<LanguagePackage> myList = new List<LanguagePackage>();
            object myObject = myList;
            // XMLFile.Read takes an object by reference, so the typed list goes in as object and
            // is recovered with a cast afterwards.
            XMLFile.Read(ref myObject, Application.StartupPath+"/config/LanguagePack.xml");
            myList = myObject as List<LanguagePackage>;
            // Each entry is added as a Chinese, English pair, in that order, which is the layout
            // Lang.Add(List) reads.
            var ch_en = new List<string>();
            myList.ForEach(delegate(LanguagePackage item)
            {
                ch_en.Add(item.CH_String);
                ch_en.Add(item.EN_String);
       
            });
            Lang.Add(ch_en);
        }
    }

    public class Lang
    {
        public const string N_ZH = "zh-CHS";//更改为zh-CHS ，之前是 zh-CN
        public const string N_EN = "en";
        private static string m_nation = "zh-CHS";//更改为zh-CHS ，之前是 zh-CN
        /// <summary>
        /// 中英文之间切换
        /// </summary>
        public static string Nation
        {
            get { return m_nation; }
            set
            {
                // Only the first two characters are compared, so "zh-CN" and "zh-TW" both map to
                // zh-CHS and any other value, such as "en-US", maps to en.
                if (value.Substring(0, 2) == N_ZH.Substring(0, 2))
                {
                    m_nation = N_ZH;
                }
                else
                {
                    m_nation = N_EN;
                }

                System.Threading.Thread.CurrentThread.CurrentUICulture = new
                System.Globalization.CultureInfo(Nation);
            }
        }


        private static Dictionary<string, string> m_dict = new Dictionary<string, string>();
        public static void Add(string zh, string en)
        {
            // The first translation added for a Chinese key wins, and later duplicates are
            // ignored.
            if (m_dict.ContainsKey(zh))
            {
                return;
            }
            m_dict.Add(zh, en);
        }
        public static void Add(string[] zh_en)
        {
            // Elements are read in pairs: index i is the Chinese key and index i+1 is its English
            // text.
            for (int i = 0; i < zh_en.Length; i += 2)
            {
                if (m_dict.ContainsKey(zh_en[i]))
                {
                    continue;
                }
                m_dict.Add(zh_en[i], zh_en[i + 1]);
            }
        }
        public static void Add(List<string> zh_en)
        {
            for (int i = 0; i < zh_en.Count; i += 2)
            {
                if (!m_dict.ContainsKey(zh_en[i]))
                {
                    m_dict.Add(zh_en[i], zh_en[i + 1]);
                }
            }
        }
        public static string Tr(string zh)
        {
            if (Nation == N_ZH)
            {
                return zh;
            }
            string ret;
            bool bRet = m_dict.TryGetValue(zh, out ret);
            // A key with no entry falls back to the Chinese text itself.
            if (!bRet)
            { ret = zh; }
            return ret;
        }

        public static void Init()
        {
            var readLanguagePackXML = new LanguagePackage();
            readLanguagePackXML.ReadLanguagePackXML();
        }
    }
    
}
