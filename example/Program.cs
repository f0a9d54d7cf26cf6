// The host's part, done by Unity and the WebGL page in a real build: load the game's ConfigObject
// asset, run the load methods, create the frame marker in scene 1, run frames and restart.
using MinoVan;
using UnityEngine;
using UnityEngine.SceneManagement;

Application.platform = RuntimePlatform.WebGLPlayer;
new ConfigObject
{
    integers = { new IntegersKeyValue { Name = "lives", DefaultValue = 3 } },
    floats = { new FloatsKeyValue { Name = "speed", DefaultValue = 1.5f } },
    bools = { new BoolsKeyValue { Name = "sound", DefaultValue = true } },
    strings = { new StringsKeyValue { Name = "title", DefaultValue = "Mino" } },
    colors = { new ColorsKeyValue { Name = "background", DefaultValue = Color.white } },
    sliders = { new SlidersKeyValue { Name = "volume", DefaultValue = 0.5f } },
    dropdowns = { new DropdownsKeyValue { Name = "level", options = { "easy", "hard" }, DefaultValue = "easy" } },
};
Engine.Load(typeof(PF_Record).Assembly);
var marker = new PF_Record();
SceneManager.LoadScene(1);
for (int frame = 0; frame < 3; frame++)
    Engine.Frame();
marker.restart();
Engine.Frame();
Debug.Log($"lives={Config.GetInt("lives")} speed={Config.GetFloat("speed")} sound={Config.GetBool("sound")} title={Config.GetString("title")}");
Debug.Log($"background={Config.GetColor("background")} volume={Config.GetSlider("volume")} level={Config.GetDropdown("level")}");
