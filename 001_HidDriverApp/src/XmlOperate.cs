/*
 * Supplies localized UI text from XML files kept in a Language folder beside the executable. The
 * static constructor reads the chosen language from Culture.xml and selects the matching
 * HidApp_*.xml file. GetButtonContent then looks up text by section and entry name, and
 * SetLanguageContent rewrites the choice stored in Culture.xml. The selected path is shared static
 * state, so a changed setting only affects lookups after GetCurLanguagePath runs again.
 */
using System;
using System.IO;
using System.Xml;

namespace Hid_Driver_App
{
    public class XmlOperate
    {
        /// <summary>
        /// Stays null if the stored language is none of the recognized values on first load.
        /// </summary>
        public static string CurrentLangauge;
        private static string m_CurrentLanguagePath;


        static XmlOperate()
        {
            m_CurrentLanguagePath = "";
            GetCurLanguagePath();
        }

        public static void GetCurLanguagePath()
        {
            // Only the first OppPoint element is read, and within it only the first direct child
            // element named Language; its content attribute is the setting.
            string strLanguePath = GetFilePath("Language/Culture.xml");
            string strLanguage = "";
            if (File.Exists(strLanguePath))
            {
                XmlDocument xDoc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external DTDs or entities
                // referenced by the file.
                xDoc.XmlResolver = null;
                xDoc.Load(strLanguePath);
                XmlNodeList sectionNodeList = xDoc.GetElementsByTagName("OppPoint");
                if (sectionNodeList.Count > 0)
                {
                    XmlNodeList childNodeList = sectionNodeList[0].ChildNodes;    //当前节点的直接子节点
                    foreach (XmlNode xn in childNodeList)
                    {
                        XmlElement xe = xn as XmlElement;
                        if (xe != null && xe.Name == "Language")
                        {
                            strLanguage = xe.GetAttribute("content");   //获得要查找的值 
                            break;
                        }
                    }
                }
            }

            // A missing file, element or attribute leaves the value empty, which selects English.
            // An unrecognized value matches no case and keeps the previous path; that path is
            // initially empty, which makes every lookup return an empty string.
            switch (strLanguage)
            {
                case "":
                case "English":
                    m_CurrentLanguagePath = GetFilePath("Language/HidApp_English.xml");
                    CurrentLangauge = "MenuItem_English";
                    break;
                case "Chinese":
                    m_CurrentLanguagePath = GetFilePath("Language/HidApp_Chinese.xml");
                    CurrentLangauge = "MenuItem_Chinese";
                    break;
                case "Spanish":
                    m_CurrentLanguagePath = GetFilePath("Language/HidApp_Spanish.xml");
                    CurrentLangauge = "MenuItem_Spanish";
                    break;
            }
        }

        /// <summary>
        /// Writes strContent into the content attribute and saves the file at once; the active
        /// language path stays unchanged until GetCurLanguagePath is called.
        /// </summary>
        public static void SetLanguageContent(string strContent)
        {
            string strLanguePath = GetFilePath("Language/Culture.xml");
            // Without an existing Culture.xml nothing is written, and the file is not created.
            if (File.Exists(strLanguePath))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(strLanguePath);
                XmlNodeList sectionNodeList = xDoc.GetElementsByTagName("OppPoint");
                if (sectionNodeList.Count > 0)
                {
                    XmlNodeList childNodeList = sectionNodeList[0].ChildNodes;    //当前节点的直接子节点
                    foreach (XmlNode xn in childNodeList)
                    {
                        XmlElement xe = xn as XmlElement;
                        if (xe != null && xe.Name == "Language")
                        {
                            XmlAttribute newAtt = xe.GetAttributeNode("content");
                            newAtt.Value = strContent;  //更改节点属性值 
                            xDoc.Save(strLanguePath);
                            break;
                        }
                    }
                }
            }
        }

        //获取文件目录
        private static string GetFilePath(string strName)
        {
            //截取当前程序的路径
            string strCurrentPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            var i = strCurrentPath.LastIndexOf('\\');
            // The trailing backslash is kept (i + 1) so strName can be appended directly; an exe
            // in D:\Tools yields D:\Tools\Language/Culture.xml.
            string strLanguePath = strCurrentPath.Substring(0, i + 1);
            return strLanguePath + strName;
        }

        public static string GetButtonContent(string strSection, string strName)
        {
            string strValue = "";
            // The language file is loaded from disk again on every call, so edits to it show up on
            // the next lookup.
            if (File.Exists(m_CurrentLanguagePath))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(m_CurrentLanguagePath);
                // Only the first element with the section's tag is searched, and only its direct
                // children. The first child named strName supplies its inner text; otherwise an
                // empty string is returned.
                XmlNodeList sectionNodeList = xDoc.GetElementsByTagName(strSection);
                if (sectionNodeList.Count > 0)
                {
                    XmlNodeList childNodeList = sectionNodeList[0].ChildNodes;    //当前节点的直接子节点
                    foreach (XmlNode xn in childNodeList)
                    {
                        XmlElement xe = xn as XmlElement;
                        if (xe != null && xe.Name == strName)
                        {
                            strValue = xe.InnerText;    //获得要查找的值 
                            break;
                        }
                    }
                }
            }
            return strValue;

        }
    }
}
