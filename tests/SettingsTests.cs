/*
 * Checks the setup scene's settings and the console host. Frame rate, quality and resolution
 * choices must be applied, saved to PlayerPrefs and restored when SetupScene is reloaded. Further
 * tests cover the timed scene reloader, app close, the PlayerPrefs viewer and slicing a picked
 * layout image into sprites. Controls are worked through Program.Run commands such as toggle, pick
 * and click, and Png, BigEndian and Crc build real PNG files for the texture test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SettingsTests
{
    [Fact]
    public void FpsLimiterSetsSavesAndRestoresTheFrameRate()
    {
        PlayerPrefs.DeleteAll();
        // A saved FPSIndex of 2 selects 120 fps at load.
        PlayerPrefs.SetInt("FPSIndex", 2);
        Program.Load("SetupScene");
        Play.Frames(1);
        Assert.Equal(120, Application.targetFrameRate);

        // Unlocking sets −1 and saves UnlockFPS as 1, and unlocking again returns to the
        // dropdown's 120. Index 5 also gives −1 and is saved.
        Program.Run("toggle UnlockFPSToggle");
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockFPS"));
        Program.Run("toggle UnlockFPSToggle");
        Assert.Equal(120, Application.targetFrameRate);
        Program.Run("pick FPSDropdown 5");
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(5, PlayerPrefs.GetInt("FPSIndex"));
        Program.Run("toggle VSyncToggle");
        Assert.Equal(1, QualitySettings.vSyncCount);

        Program.Load("SetupScene");
        Play.Frames(1);
        Assert.Equal(5, Program.Find<Dropdown>("FPSDropdown").value);
        Assert.True(Program.Find<Toggle>("VSyncToggle").isOn);
    }

    [Fact]
    public void QualitySelectorListsTheLevelsSetsSavesAndRestoresOne()
    {
        Play.Scene("SetupScene");
        Play.Frames(1);
        Assert.Equal(QualitySettings.names, Program.Find<Dropdown>("QualityDropdown").options.Select(o => o.text));
        Program.Run("pick QualityDropdown 1");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("QualityIndex"));

        // A level change made outside the controls is undone by the reload, which applies the
        // saved index 1.
        QualitySettings.SetQualityLevel(4, true);
        Program.Load("SetupScene");
        Play.Frames(1);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ResolutionSelectorSetsSavesAndRestoresResolutionAndFullscreen()
    {
        // Starting windowed at 1920×1080 makes index 3, 1024×768, and fullscreen visible changes.
        Screen.SetResolution(1920, 1080, false);
        Play.Scene("SetupScene");
        Play.Frames(1);
        Program.Run("pick ResolutionDropdown 3");
        Assert.Equal((1024, 768), (Screen.width, Screen.height));
        Program.Run("toggle FullscreenToggle");
        Assert.True(Screen.fullScreen);

        // Fullscreen is turned off before the reload, so being fullscreen afterwards can only come
        // from the saved setting.
        Screen.fullScreen = false;
        Program.Load("SetupScene");
        Play.Frames(1);
        Assert.Equal(3, Program.Find<Dropdown>("ResolutionDropdown").value);
        Assert.True(Program.Find<Toggle>("FullscreenToggle").isOn);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void SceneReloaderReloadsTwoMinutesAfterTheChosenTimeOnceEnabled()
    {
        // Waiting until the second is 50 or less leaves at least ten seconds before the minute
        // turns, so the saved hour and minute still match the clock when the scene loads.
        while (DateTime.Now.Second > 50)
            Thread.Sleep(1000);
        DateTime now = DateTime.Now;
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("SelectedHour", now.Hour);
        PlayerPrefs.SetInt("SelectedMinute", now.Minute);
        Program.Load("SetupScene");
        SceneReloader reloader = Program.Find<SceneReloader>("SceneReloader");
        Program.Wait(1f);

        // The reload must come after 119.5 s and by 120.5 s. Unity's bool conversion turns the old
        // reloader false once the reload destroys it.
        Program.Run("toggle ReloadToggle");
        Assert.Equal(1, PlayerPrefs.GetInt("ToggleState"));
        Program.Wait(119.5f);
        Assert.True(reloader);
        Program.Wait(1f);
        Assert.False(reloader);
        Assert.NotNull(Program.Find<SceneReloader>("SceneReloader"));
    }

    [Fact]
    public void AppCloseReloadsTheSceneWithItsPersistentObjectsAndQuits()
    {
        Play.Scene("SetupScene");
        Play.Frames(1);
        // Keeper is DontDestroyOnLoad, yet the reload must destroy it along with the old AppClose
        // and the old texture manager, which a fresh instance replaces.
        GameObject keeper = new GameObject("Keeper");
        Object.DontDestroyOnLoad(keeper);
        AppClose appClose = Program.Find<AppClose>("AppClose");
        GlobalTextureManagerWithSlicing textures = GlobalTextureManagerWithSlicing.Instance;

        Program.Run("click reload");
        Assert.Equal("SetupScene", SceneManager.GetActiveScene().name);
        Assert.False(keeper);
        Assert.False(appClose);
        Assert.False(textures);
        Assert.True(GlobalTextureManagerWithSlicing.Instance);
        Assert.NotNull(Program.Find<AppClose>("AppClose"));

        Program.Run("click quit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void PlayerPrefsViewerListsSavedKeysByTypeOrSaysNone()
    {
        Play.EmptyScene();
        TMP_Text empty = new GameObject("Empty").AddComponent<TextMeshProUGUI>();
        new GameObject("Viewer").AddComponent<PlayerPrefsViewer>().outputText = empty;
        Play.Frames(1);
        Assert.Equal("PlayerPrefs Data:\nNo data found in PlayerPrefs.", empty.text);

        // Only FPSIndex and the two rotation offsets are listed, and Other is left out. The float
        // prints with two decimals, 0.5 as 0.50.
        PlayerPrefs.SetInt("FPSIndex", 60);
        PlayerPrefs.SetFloat("RotationOffsetX", 0.5f);
        PlayerPrefs.SetString("RotationOffsetY", "left");
        PlayerPrefs.SetInt("Other", 1);
        TMP_Text saved = new GameObject("Saved").AddComponent<TextMeshProUGUI>();
        new GameObject("Viewer").AddComponent<PlayerPrefsViewer>().outputText = saved;
        Play.Frames(1);
        Assert.Equal("PlayerPrefs Data:\nFPSIndex: 60\nRotationOffsetX: 0.50\nRotationOffsetY: left\n", saved.text);
    }

    [Fact]
    public void TextureManagerSlicesThePickedImageForEveryUserAndKeepsItOnABadPick()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string image = Path.Combine(folder, "layout.png");
        File.WriteAllBytes(image, Png(3743, 2042));
        string small = Path.Combine(folder, "small.png");
        File.WriteAllBytes(small, Png(1300, 300));
        string notImage = Path.Combine(folder, "notes.png");
        File.WriteAllText(notImage, "not an image");
        Play.Scene("SetupScene");
        Play.Frames(1);
        GlobalTextureManagerWithSlicing textures = GlobalTextureManagerWithSlicing.Instance;
        List<Sprite> handedOut = null;
        textures.OnTextureUpdated += (texture, sprites) => handedOut = sprites;

        // The browse clicks below read paths from this queued input in order: a 3743×2042 image, a
        // non-image, a missing path, a blank line and a 1300×300 image.
        Console.SetIn(new StringReader(image + "\n" + notImage + "\n" + Path.Combine(folder, "missing.png") + "\n\n" + small + "\n"));
        Program.Run("click browse");
        Texture2D loaded = textures.currentTexture;
        Assert.Equal((3743, 2042), (loaded.width, loaded.height));
        // The first pick hands listeners eleven sprites in this order. The scene's CTA image gets
        // a sprite cut from the loaded texture at x 73, y 149, 1155 wide and 53 high, pivoted at
        // its centre.
        Assert.Equal(new[] { "Title", "Rubber", "LightStrike", "Glass Fiber", "EngMesh", "Rubber Message", "LightStrike Message", "Glass Fiber Message", "EngMesh Message", "CTA", "CTA2" }, handedOut.Select(s => s.name));
        Sprite cta = Program.Find<Image>("CTA").sprite;
        Assert.Equal("CTA", cta.name);
        Assert.Same(loaded, cta.texture);
        Assert.Equal((73f, 149f, 1155f, 53f), (cta.rect.x, cta.rect.y, cta.rect.width, cta.rect.height));
        Assert.Equal((0.5f, 0.5f), (cta.pivot.x, cta.pivot.y));

        Program.Run("click browse");
        Assert.Same(loaded, textures.currentTexture);
        Program.Run("click browse");
        Assert.Same(loaded, textures.currentTexture);

        // An image smaller than the layout gives the slices that fit in it.
        Program.Run("click browse");
        // Only CTA fits in 1300×300: its right edge is 73 + 1155 = 1228 and its top is 149 + 53 =
        // 202.
        Assert.Equal(new[] { "CTA" }, handedOut.Select(s => s.name));
        Assert.Equal((1300, 300), (textures.currentTexture.width, textures.currentTexture.height));
        Assert.Same(textures.currentTexture, Program.Find<Image>("CTA").sprite.texture);
    }

    // A grey PNG of that size.
    private static byte[] Png(int width, int height)
    {
        MemoryStream pixels = new MemoryStream();
        using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            zlib.Write(new byte[(width + 1) * height].Select((_, i) => (byte)(i % (width + 1) == 0 ? 0 : 128)).ToArray());
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        // After width and height come 8-bit depth, greyscale colour type, and compression, filter
        // and interlace methods of 0.
        byte[] header = BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray();
        foreach (var (type, data) in new[] { ("IHDR", header), ("IDAT", pixels.ToArray()), ("IEND", new byte[0]) })
        {
            // Each chunk is written as its data length, then its type and data, then a CRC over
            // the type and data only.
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)Crc(body)));
        }
        return png.ToArray();
    }

    private static byte[] BigEndian(int value)
    {
        // The most significant byte comes first, so 3743 becomes 0, 0, 14, 159.
        return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    private static uint Crc(byte[] bytes)
    {
        // This is bitwise CRC-32 with the reflected polynomial, starting from all ones and
        // inverted at the end, as PNG chunks use.
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrAsksForASelection()
    {
        Play.EmptyScene();
        DropdownSample sample = new GameObject("Sample").AddComponent<DropdownSample>();
        TextMeshProUGUI text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        TMP_Dropdown plain = new GameObject("Plain").AddComponent<TMP_Dropdown>();
        TMP_Dropdown placeholder = new GameObject("Placeholder").AddComponent<TMP_Dropdown>();
        Program.Serialize(sample, "text", text);
        Program.Serialize(sample, "dropdownWithoutPlaceholder", plain);
        Program.Serialize(sample, "dropdownWithPlaceholder", placeholder);
        plain.value = 2;
        // A value of −1 on the placeholder dropdown means no selection and gives the error. At 0,
        // both values print as "2 - 0".
        placeholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        placeholder.value = 0;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 0", text.text);
    }

    [Fact]
    public void TheHostShowsTheStartedSceneAndTheSettingsAndAnswersMistakesWithoutEnding()
    {
        PlayerPrefs.DeleteAll();
        Console.SetIn(new StringReader("key S\npick FPSDropdown 2\ntoggle FullscreenToggle\npick NoSuch 1\nclick nosuch\nwait soon\nkey\nwait 0.1\nquit\n"));
        string[] shown = Play.Log(Program.Main).Split("Scene: ");
        // Piece 1 is the starting scene, and pieces 2 to 9 follow the eight commands before quit.
        // A mistake's message prints ahead of its command's printout, so it lands in the piece
        // before; NoSuch lands in piece 4 with the command help.
        Assert.Equal(10, shown.Length);
        Assert.Contains("frame rate 60,", shown[2]);
        Assert.Contains("FPSDropdown: 60", shown[2]);
        Assert.Contains("frame rate 120,", shown[3]);
        Assert.Contains(" fullscreen, frame rate 120,", shown[4]);
        Assert.Contains("Not understood: \"NoSuch\" is no Dropdown here", shown[4]);
        Assert.Contains(Program.Commands, shown[4]);
        Assert.Contains("\"nosuch\" is no button here", shown[5]);
        Assert.Contains("\"soon\" is no number", shown[6]);
        Assert.Contains("\"key\" needs more words", shown[7]);
        Assert.StartsWith("SetupScene", shown[9]);

        // Waiting 4 s passes the boot countdown's switch before the drag, which leaves the shoe at
        // yaw 310.
        Console.SetIn(new StringReader("wait 4\ndrag 30 0 2\n"));
        Assert.Contains("Shoe rotation: 0, 310, 0", Play.Log(Program.Main).Split("Scene: ").Last());
    }
}
