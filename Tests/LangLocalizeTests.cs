/*
 * Checks that Str2Local looks in the full LCID section, then the primary-language section, then
 * 0409, and falls back to the key itself.
 */
using System.IO;
using RegisterSW;
using Xunit;

public class LangLocalizeTests
{
    [Fact]
    public void Str2LocalFallsThroughTheSections()
    {
        // The Program statics are overwritten before the first lookup so that Str2Local reads this
        // temporary file.
        Program.strlcID = "0804";
        Program.strPrimID = "0004";
        Program.strLangFile = Path.GetTempFileName();
        File.WriteAllText(Program.strLangFile,
            "[0804]\nTitle = 注册软件\nOne=x\n[0004]\nPrim=zh\n[0409]\nTitle=Register Software\nOnly=English\nOne=One\n");

        // The lookup key "title" finds "Title = " here.
        Assert.Equal("注册软件", LangLocalize.Str2Local("title"));
        Assert.Equal("zh", LangLocalize.Str2Local("Prim"));
        Assert.Equal("English", LangLocalize.Str2Local("Only"));
        Assert.Equal("Nowhere", LangLocalize.Str2Local("Nowhere"));
        Assert.Equal("One", LangLocalize.Str2Local("One"));
        File.Delete(Program.strLangFile);
    }
}
