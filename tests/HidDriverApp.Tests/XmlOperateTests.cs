using System.IO;
using Hid_Driver_App;
using Xunit;

namespace HidDriverApp.Tests
{
    public class XmlOperateTests
    {
        [Fact]
        public void LookupReadsTheShippedEnglishText()
        {
            Assert.Equal("Settings", XmlOperate.GetButtonContent("TitleGrid", "Setting"));
            // A missing key or section gives an empty string instead of an exception.
            Assert.Equal("", XmlOperate.GetButtonContent("TitleGrid", "NoSuchKey"));
            Assert.Equal("", XmlOperate.GetButtonContent("NoSuchSection", "Setting"));

            string strEnglish = File.ReadAllText("Language/HidApp_English.xml");
            // A comment placed first inside the section must not hide its entries. The file is
            // restored in finally so other tests read the shipped text.
            try
            {
                File.WriteAllText("Language/HidApp_English.xml", strEnglish.Replace("<TitleGrid>", "<TitleGrid><!-- note -->"));
                Assert.Equal("Settings", XmlOperate.GetButtonContent("TitleGrid", "Setting"));
            }
            finally
            {
                File.WriteAllText("Language/HidApp_English.xml", strEnglish);
            }
        }

        [Fact]
        public void SwitchingTheLanguageChangesTheLookupAndBack()
        {
            string strCulture = File.ReadAllText("Language/Culture.xml");
            try
            {
                XmlOperate.SetLanguageContent("Chinese");
                // GetCurLanguagePath runs after each switch and before the lookups are checked.
                XmlOperate.GetCurLanguagePath();
                Assert.Equal("MenuItem_Chinese", XmlOperate.CurrentLangauge);
                Assert.Equal("", XmlOperate.GetButtonContent("TitleGrid", "Setting"));

                XmlOperate.SetLanguageContent("English");
                XmlOperate.GetCurLanguagePath();
                Assert.Equal("MenuItem_English", XmlOperate.CurrentLangauge);
                Assert.Equal("Settings", XmlOperate.GetButtonContent("TitleGrid", "Setting"));

                // A comment inside OppPoint in Culture.xml must not stop the switch.
                File.WriteAllText("Language/Culture.xml", strCulture.Replace("<OppPoint>", "<OppPoint><!-- note -->"));
                XmlOperate.SetLanguageContent("Chinese");
                XmlOperate.GetCurLanguagePath();
                Assert.Equal("MenuItem_Chinese", XmlOperate.CurrentLangauge);
            }
            finally
            {
                // The culture file is put back and the path read again, so later tests start from
                // the shipped language.
                File.WriteAllText("Language/Culture.xml", strCulture);
                XmlOperate.GetCurLanguagePath();
            }
        }
    }
}
