/*
 * Tests the Config getters against one ConfigObject holding a value of each kind. Each test sets
 * QUERY_STRING for the whole process, so the getters see exactly the pairs it lists. Together the
 * tests cover defaults when a name is absent, raw parsing of supplied text, and what each getter
 * does with unparseable text or an unknown name.
 */
using System;
using System.Runtime.InteropServices;
using MinoVan;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    // The page's plugin reads the query from the native environment.
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// xUnit builds a new instance for every test, so this ConfigObject is built again before each
    /// one.
    /// </summary>
    public ConfigTests()
    {
        new ConfigObject
        {
            integers = { new IntegersKeyValue { Name = "lives", DefaultValue = 3 } },
            floats = { new FloatsKeyValue { Name = "speed", DefaultValue = 1.5f } },
            bools = { new BoolsKeyValue { Name = "sound", DefaultValue = true } },
            strings = { new StringsKeyValue { Name = "title", DefaultValue = "Mino" } },
            colors = { new ColorsKeyValue { Name = "background", DefaultValue = new Color(0, 0, 1, 1) } },
            sliders = { new SlidersKeyValue { Name = "volume", DefaultValue = 0.5f } },
            dropdowns = { new DropdownsKeyValue { Name = "level", options = { "easy", "hard" }, DefaultValue = "easy" } },
        };
    }

    [Fact]
    public void NothingSupplied_GivesTheDefaults()
    {
        // The query has only isReplay, so no configured name appears and each getter falls back to
        // its DefaultValue.
        setenv("QUERY_STRING", "isReplay=true", 1);
        Assert.Equal(3, Config.GetInt("lives"));
        Assert.Equal(1.5f, Config.GetFloat("speed"));
        Assert.True(Config.GetBool("sound"));
        Assert.Equal("Mino", Config.GetString("title"));
        Assert.Equal(new Color(0, 0, 1, 1), Config.GetColor("background"));
        Assert.Equal(0.5f, Config.GetSlider("volume"));
        Assert.Equal("easy", Config.GetDropdown("level"));
    }

    [Fact]
    public void SuppliedValues_AreParsed_NeitherClampedNorChecked()
    {
        // volume=1.5 is above the slider's usual 0 to 1 range, and "expert" is not one of the
        // level options, yet both come back exactly as given. sound=1 reads as true.
        setenv("QUERY_STRING", "lives=7&speed=2.5&sound=1&title=Hi&background=ff0000&volume=1.5&level=expert", 1);
        Assert.Equal(7, Config.GetInt("lives"));
        Assert.Equal(2.5f, Config.GetFloat("speed"));
        Assert.True(Config.GetBool("sound"));
        Assert.Equal("Hi", Config.GetString("title"));
        Assert.Equal(new Color(1, 0, 0, 1), Config.GetColor("background"));
        Assert.Equal(1.5f, Config.GetSlider("volume"));
        Assert.Equal("expert", Config.GetDropdown("level"));
    }

    [Fact]
    public void UnparseableValuesAndUnknownNames_FollowEachGettersErrorPath()
    {
        // Numeric getters give 0 on bad text, GetBool gives false for "yes", and GetColor gives
        // white for "zz".
        setenv("QUERY_STRING", "lives=x&speed=fast&volume=loud&sound=yes&background=zz", 1);
        Assert.Equal(0, Config.GetInt("lives"));
        Assert.Equal(0, Config.GetFloat("speed"));
        Assert.Equal(0, Config.GetSlider("volume"));
        Assert.False(Config.GetBool("sound"));
        Assert.Equal(Color.white, Config.GetColor("background"));
        Assert.Equal(0, Config.GetInt("missing"));
        Assert.Equal(0, Config.GetFloat("missing"));
        Assert.Equal(0, Config.GetSlider("missing"));
        // For an unknown name, the string, bool, color and dropdown getters throw
        // NullReferenceException, while the numeric getters return 0.
        Assert.Throws<NullReferenceException>(() => Config.GetString("missing"));
        Assert.Throws<NullReferenceException>(() => Config.GetBool("missing"));
        Assert.Throws<NullReferenceException>(() => Config.GetColor("missing"));
        Assert.Throws<NullReferenceException>(() => Config.GetDropdown("missing"));
    }
}
