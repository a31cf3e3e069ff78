/*
 * Tests the special edition's extras: the music player, the art viewer, and title objects that
 * show or hide by edition. World.Start(ceGame) selects the edition. The art and logo tests point
 * Application.streamingAssetsPath at a folder under persistentDataPath holding their own PNGs, and
 * restore it in finally so later tests see the shipped path. Take reads back each file the game
 * writes and then deletes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EditionTests
{
	// Where the game saves the extras: the user's documents folder, as the code names it.
	static string Saved(string name) =>
		Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My Games/DalvetraEntertainment/SavingClicklandia", name);

	/// <summary>
	/// Reads a saved file and deletes it, so a rerun starts without it.
	/// </summary>
	static byte[] Take(string name)
	{
		byte[] bytes = File.ReadAllBytes(Saved(name));
		File.Delete(Saved(name));
		return bytes;
	}

	static AudioClip Tune(string name, float value)
	{
		// Four frames of two channels at 22050 Hz make eight interleaved samples, written in frame
		// order.
		var clip = AudioClip.Create(name, 4, 2, 22050, false);
		clip.SetData(new[] { value, -value, 1f, -1f, 0f, 0.5f, value, 0f }, 0);
		return clip;
	}

	[Fact]
	public void MusicMenuPlaysAndSavesTunesAsWav()
	{
		World.Start(ceGame: true);
		// A music volume of 40 is expected to become an AudioSource volume of 0.4.
		Game.I["MFX"] = 40;
		Game.Music.clip = Tune("Theme", 0.1f);
		Game.Music.Play();
		var menu = World.Prefab("MenuCEMusic", typeof(AudioSource));
		var music = menu.AddComponent<MenuCEMusic>();
		music.textObj = World.Part(menu, "Count", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		music.textObj2 = World.Part(menu, "Saved", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		music.textObj3 = World.Part(menu, "Name", typeof(TextMeshPro)).GetComponent<TMP_Text>();
		music.AUDIO = menu.GetComponent<AudioSource>();
		music.Music = new[] { Tune("A", 0.25f), Tune("B", 0.5f) };
		music.MusicForSave = music.Music;
		music = Object.Instantiate(menu).GetComponent<MenuCEMusic>();
		World.Frames();
		// Opening the player stops the game's own music.
		Assert.False(Game.Music.isPlaying);
		Assert.Equal("1/2", music.textObj.text);
		Assert.Equal(0.4f, music.AUDIO.volume, 3);
		// ToBack from the first tune wraps round to the last, 2/2.
		music.ToBack();
		Assert.Equal("2/2", music.textObj.text);
		Assert.Equal("B", music.AUDIO.clip.name);
		Assert.Equal("Music: Music 2.wav", music.textObj3.text);

		music.SaveMusic();
		byte[] wav = Take("Music 2.wav");
		// Checks the WAV header: the RIFF size at byte 4 is the file length minus 8, channels sit
		// at 22, the sample rate at 24 and the data size at 40, where 4 frames × 2 channels × 2
		// bytes = 16.
		Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
		Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(wav, 8, 8));
		Assert.Equal(2, BitConverter.ToInt16(wav, 22));
		Assert.Equal(22050, BitConverter.ToInt32(wav, 24));
		Assert.Equal(16, BitConverter.ToInt32(wav, 40));
		Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
		// Samples start at byte 44 as 16-bit values: 0.5 is expected as 16384, 1 as 32767 and -1
		// as -32767.
		Assert.Equal(new short[] { 16384, -16384, 32767, -32767 }, new[] { 44, 46, 48, 50 }.Select(i => BitConverter.ToInt16(wav, i)));
		Assert.Contains("File Saved to", music.textObj2.text);

		Object.Destroy(music.gameObject);
		World.Frames();
		// Closing the player restarts the game music, here with clip A.
		Assert.Equal("A", Game.Music.clip.name);
		Assert.True(Game.Music.isPlaying);
	}

	[Fact]
	public void MusicIsMutedWhenTheMusicVolumeIsOff()
	{
		// MFX is left as World.Start leaves it, and the player is expected to start muted.
		World.Start(ceGame: true);
		var menu = World.Prefab("MenuCEMusic", typeof(AudioSource));
		var music = menu.AddComponent<MenuCEMusic>();
		foreach (var n in new[] { "a", "b", "c" }) World.Part(menu, n, typeof(TextMeshPro));
		music.textObj = music.textObj2 = music.textObj3 = menu.transform.Find("a").GetComponent<TMP_Text>();
		music.AUDIO = menu.GetComponent<AudioSource>();
		music.Music = new[] { Tune("A", 0.25f) };
		music = Object.Instantiate(menu).GetComponent<MenuCEMusic>();
		World.Frames();
		Assert.True(music.AUDIO.mute);
		// With one tune, ToNext stays on 1/1.
		music.ToNext();
		Assert.Equal("1/1", music.textObj.text);
	}

	static Texture2D Art(Color c)
	{
		var t = new Texture2D(4, 4);
		for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) t.SetPixel(x, y, c);
		return t;
	}

	[Fact]
	public void ArtIsSavedAsPngWithTheLogoBlendedIn()
	{
		World.Start(ceGame: true);
		string assets = Path.Combine(Application.persistentDataPath, "assets");
		Directory.CreateDirectory(Path.Combine(assets, "CE"));
		var logo = new Texture2D(2, 1);
		logo.SetPixel(0, 0, new Color(1, 1, 1, 1));
		// One opaque and one half-transparent white pixel, so the saved art can show both full and
		// partial blending.
		logo.SetPixel(1, 0, new Color(1, 1, 1, 0.5f));
		File.WriteAllBytes(Path.Combine(assets, "CE/MiniLogo.png"), logo.EncodeToPNG());
		string shipped = Application.streamingAssetsPath;
		Application.streamingAssetsPath = assets;
		try
		{
			var menu = World.Prefab("MenuCEScript", typeof(SpriteRenderer));
			var script = menu.AddComponent<MenuCEScript>();
			script.textObj = World.Part(menu, "Count", typeof(TextMeshPro)).GetComponent<TMP_Text>();
			script.textObj2 = World.Part(menu, "Saved", typeof(TextMeshPro)).GetComponent<TMP_Text>();
			script.rend = menu.GetComponent<SpriteRenderer>();
			script.Arts = new[] { new Sprite { name = "Art1", texture = Art(new Color(0, 0, 1, 1)) }, new Sprite { name = "Art2", texture = Art(new Color(0, 0, 0, 1)) } };
			script.rend.sprite = script.Arts[0];
			script = Object.Instantiate(menu).GetComponent<MenuCEScript>();
			Assert.Equal("1/2", script.textObj.text);
			script.ToNext();
			Assert.Equal("Art2", script.rend.sprite.name);
			// There are two arts, so a second ToNext wraps back to Art1, and the saved file is
			// numbered 1.
			script.ToNext();
			Assert.Equal("Art1", script.rend.sprite.name);

			script.SaveArt();
			var saved = new Texture2D(2, 2);
			saved.LoadImage(Take("Wallpaper CE 1.png"));
			Assert.Equal(4, saved.width);
			// The logo is blended at the bottom-left corner: opaque white replaces blue,
			// half-transparent white over blue gives r 0.5 and b 1, and pixel (3,3) outside the
			// logo keeps its blue.
			Assert.Equal(new Color(1, 1, 1, 1), saved.GetPixel(0, 0));
			Assert.Equal(0.5f, saved.GetPixel(1, 0).r, 1);
			Assert.Equal(1f, saved.GetPixel(1, 0).b, 1);
			Assert.Equal(new Color(0, 0, 1, 1), saved.GetPixel(3, 3));
		}
		finally { Application.streamingAssetsPath = shipped; }
	}

	static GameObject Extras()
	{
		var root = World.Prefab("Title");
		// isLogoCE makes the bonus button take CE/LogoCE.png, while the title logo takes
		// NewLogo.png.
		World.Part(root, "Bonus", typeof(MeshRenderer), typeof(BONUSButton)).GetComponent<BONUSButton>().isLogoCE = true;
		World.Part(root, "CEOnly", typeof(ObjectCE));
		World.Part(root, "NotCE", typeof(ObjectCE)).GetComponent<ObjectCE>().isInvert = true;
		World.Part(root, "Logo", typeof(MeshRenderer), typeof(TITLELogo));
		return root;
	}

	[Fact]
	public void ExtrasFollowTheEdition()
	{
		World.Start(ceGame: true);
		string assets = Path.Combine(Application.persistentDataPath, "assets");
		Directory.CreateDirectory(Path.Combine(assets, "CE"));
		File.WriteAllBytes(Path.Combine(assets, "CE/LogoCE.png"), Art(new Color(1, 0, 0, 1)).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(assets, "NewLogo.png"), Art(new Color(0, 1, 0, 1)).EncodeToPNG());
		string shipped = Application.streamingAssetsPath;
		Application.streamingAssetsPath = assets;
		try
		{
			var title = Object.Instantiate(Extras());
			World.Frames();
			Assert.True(title.transform.Find("Bonus").gameObject.activeSelf);
			// Red comes from LogoCE.png and green from NewLogo.png, so each renderer is checked
			// against its own file.
			Assert.Equal(new Color(1, 0, 0, 1), title.transform.Find("Bonus").GetComponent<Renderer>().material.mainTexture.GetPixel(0, 0));
			Assert.Equal(new Color(0, 1, 0, 1), title.transform.Find("Logo").GetComponent<Renderer>().material.mainTexture.GetPixel(0, 0));
			Assert.NotNull(title.transform.Find("CEOnly"));
			// ObjectCE removes its object when the edition does not match: CEOnly stays only in
			// the special edition, and NotCE, with isInvert, stays only outside it.
			Assert.Null(title.transform.Find("NotCE"));

			World.Start(ceGame: false);
			title = Object.Instantiate(Extras());
			World.Frames();
			Assert.False(title.transform.Find("Bonus").gameObject.activeSelf);
			Assert.Null(title.transform.Find("CEOnly"));
			Assert.NotNull(title.transform.Find("NotCE"));
		}
		finally { Application.streamingAssetsPath = shipped; }
	}
}
