/*
 * Exercises small components one at a time: sound gating, localised texts with a fallback
 * language, a pressed-text offset, 2D touch hit testing, colour hex conversion, packet reassembly
 * and Android calls. Most tests reset the engine and advance it with RunFrame. Results are read
 * from captured output, component state or delegates.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TouchInput;
using Xunit;

// Jobs 11 to 16.
public class SmallJobTests
{
	[Fact]
	public void SoundPlaysOnlyWhileTheToggleIsOn()
	{
		Scene scene = GameTests.NewScene();
		scene.Execute("sound off");
		// Capture returns what the code writes to output, so the toggle is judged by whether a
		// "[sound]" line appears.
		Assert.DoesNotContain("[sound]", GameTests.Capture(delegate { scene.Execute("click ClickSoundPlay"); }));
		scene.Execute("sound on");
		Assert.Contains("[sound] click", GameTests.Capture(delegate { scene.Execute("click ClickSoundPlay"); }));
	}

	[Theory]
	[InlineData("ja_JP.UTF-8", "引き分け", "3勝 4敗")]
	[InlineData("ko_KR.UTF-8", "무승부", "3승 4패")]
	[InlineData("fr_FR.UTF-8", "Tied", "3 wins 4 losses")]
	public void TextsShowInTheSystemLanguageOrTheDefault(string lang, string tied, string versus)
	{
		Engine.Clear();
		string systemLang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", lang);
		// Clearing the cached table makes the next lookup read the new LANG. It is cleared again
		// at the end so later lookups reload.
		LanguagesText.languages = null;
		// The fr_FR row expects English, the fallback for a language without its own texts.
		Assert.Equal(versus, string.Format(LanguagesText.GetLanguages("versus"), 3, 4));
		GameObject title = new GameObject("TiedTitle");
		Text text = title.AddComponent<Text>();
		title.AddComponent<LanguagesText>().Key = "tied";
		GameObject unkeyed = new GameObject("UnkeyedTitle");
		Text unkeyedText = unkeyed.AddComponent<Text>();
		unkeyedText.text = "tied";
		// With an empty key, the component is expected to use the Text's current content, "tied",
		// as its key.
		unkeyed.AddComponent<LanguagesText>().Key = string.Empty;
		Engine.RunFrame(0.1f);
		Assert.Equal(tied, text.text);
		Assert.Equal(tied, unkeyedText.text);
		Environment.SetEnvironmentVariable("LANG", systemLang);
		LanguagesText.languages = null;
	}

	[Fact]
	public void TextButtonMovesItsTextWhilePressed()
	{
		Engine.Clear();
		GameObject button = new GameObject("Button");
		TextButton textButton = button.AddComponent<TextButton>();
		GameObject textObject = new GameObject("Text");
		textObject.transform.parent = button.transform;
		RectTransform rect = textObject.AddComponent<RectTransform>();
		Engine.RunFrame(0.1f);
		textButton.OnPointerDown();
		Engine.RunFrame(0.1f);
		// The text drops 6 units while pressed and returns to 0 on release.
		Assert.Equal(-6f, rect.offsetMax.y);
		textButton.OnPointerUp();
		Engine.RunFrame(0.1f);
		Assert.Equal(0f, rect.offsetMax.y);
	}

	[Fact]
	public void TouchView2DRaisesItsEventsOnlyForATapOnItsCollider()
	{
		Engine.Clear();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		// The camera sits 10 units back from the collider at the origin. The tap at x 0.2 is
		// expected to hit it and the tap at x 3 to miss, so one down and one up are recorded.
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		GameObject view = new GameObject("View");
		view.AddComponent<BoxCollider2D>();
		TouchView2D touchView = view.AddComponent<TouchView2D>();
		string events = string.Empty;
		touchView.TouchDownDelegate += delegate(TouchView2D target, Vector3 position) { events += "down "; };
		touchView.TouchUpDelegate += delegate(TouchView2D target, Vector3 position) { events += "up "; };
		foreach (float x in new float[] { 0.2f, 3f })
		{
			Input.mousePosition = new Vector3(x, 0f, 0f);
			// Each tap is press, frame, release, frame, so down and up happen in separate frames.
			Input.SetMouseButton(true);
			Engine.RunFrame(0.1f);
			Input.SetMouseButton(false);
			Engine.RunFrame(0.1f);
		}
		Assert.Equal("down up ", events);
	}

	[Fact]
	public void ColorUtilTurnsColoursIntoHexAndBack()
	{
		Color32 withAlpha = ColorUtil.hexToColor("#FF800080");
		Assert.Equal(new byte[] { 255, 128, 0, 128 }, new byte[] { withAlpha.r, withAlpha.g, withAlpha.b, withAlpha.a });
		// A 0x prefix is accepted, and six digits give full alpha.
		Assert.Equal(1f, ColorUtil.hexToColor("0xFF8000").a);
		Assert.Equal("FF8000", ColorUtil.colorToHex(ColorUtil.hexToColor("FF8000")));
	}

	[Fact]
	public void PacketReaderRebuildsPacketsThatArriveInPieces()
	{
		// An int written by intToByteArray reads back the same from offset 0.
		Assert.Equal(123456, ByteUtil.byteArrayToInt(ByteUtil.intToByteArray(123456), 0));
		PacketReader reader = new PacketReader();
		string packets = string.Empty;
		reader.PaketReadDelegate += delegate(byte[] packet) { packets += string.Join(",", packet) + ";"; };
		// The packet 1,2,3 is split across two reads, and the second read also holds a whole
		// packet carrying 9. The delegate fires once per complete packet, in order, and receives
		// none of the other bytes.
		reader.read(new byte[] { 0x07, 0x00, 3, 1 });
		reader.read(new byte[] { 2, 3, 0x00, 1, 9 });
		Assert.Equal("1,2,3;9;", packets);
	}

	[Fact]
	public void AndroidSystemSharesAndOpensTheWeb()
	{
		string output = GameTests.Capture(delegate
		{
			AndroidSystem.Share("hello");
			AndroidSystem.ShowWeb("https://example.org/");
		});
		// Share builds an intent with the text as EXTRA_TEXT and starts it; ShowWeb is logged as
		// the device opening the URL.
		Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, hello)", output);
		Assert.Contains("currentActivity.startActivity(android.content.Intent)", output);
		Assert.Contains("[device] open URL https://example.org/", output);
	}
}
