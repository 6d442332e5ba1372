/*
 * Builds small UI and camera components on their own and checks one behaviour of each. They cover
 * opening a URL, showing the app version, placing the menu camera, timed scale and rotation, a
 * panel that follows camera yaw, a prefab tied to an active point, and a scrollbar that hides when
 * idle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallComponentTests : GameTest
{
	[Fact]
	public void LinksVersionAndCameraViewsDoTheirPart()
	{
		// SetField gives the link component its target URL, and the click must hand exactly that
		// URL to the engine.
		var link = Build<Button>("Link", b => SetField(b.gameObject.AddComponent<GoToURLBtn>(), "_url", "https://example.com/help"));
		var version = Build<Text>("Version", t => t.gameObject.AddComponent<AppVersionShower>());
		var start = new GameObject("StartView").transform;
		start.position = new Vector3(1, 2, 3);
		var camera = Build<ArmoryMenuCameraController>("MenuCamera", c => SetField(c, "startView", start));
		Build<SetCameraMenuMode>("Mode");
		EngineHost.RunFrame();

		EngineHost.Click(link);

		Assert.Equal("https://example.com/help", Assert.Single(EngineHost.OpenedUrls));
		Assert.Equal("Version 1.0.0", version.text);
		// SetCameraMenuMode puts the menu camera at its start view within one frame.
		Assert.Equal(start.position, camera.transform.position);
	}

	[Fact]
	public void AnimationsMoveWithTime()
	{
		// Scales from 1 to 2 over one second, so after 0.5 s it is near 1.5; the range allows for
		// easing.
		var pulse = Build<AnimateByScale>("Pulse", a => { SetField(a, "from", 1f); SetField(a, "to", 2f); SetField(a, "animationTime", 1f); });
		var spinner = Build<Rotate>("Spinner");
		var smooth = Build<RotateSmooth>("Smooth", r => SetField(r, "rotationSpeed", 90f));

		EngineHost.RunSeconds(0.5f, 0.05f);

		Assert.InRange(pulse.transform.localScale.x, 1.3f, 1.7f);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, spinner.transform.rotation), 149f, 181f);
		// At 90 degrees per second for 0.5 s the turn is 45 degrees.
		Assert.InRange(Quaternion.Angle(Quaternion.identity, smooth.transform.rotation), 44f, 46f);
	}

	[Fact]
	public void APanelFollowsTheCameraAndAPrefabLivesWithItsPoint()
	{
		var camera = Build<Camera>("Camera");
		var panel = Build<RectTransform>("Panel", r => r.gameObject.AddComponent<PanelMoverByCamera>());
		var prefab = EngineHost.CreatePrefab("Hint").AddComponent<RectTransform>();
		var point = Build<LoadRectPrefubAtPoint>("Point", p => SetField(p, "_prefub", prefab));
		EngineHost.RunFrame();

		// A 20 degree yaw moves the panel about 20 units right; the next −40 degree turn ends at
		// −20.
		camera.transform.Rotate(Vector3.up, 20f);
		EngineHost.RunFrames(3);
		Assert.InRange(panel.anchoredPosition.x, 19.9f, 20.1f);
		Assert.Equal(1, point.transform.childCount);

		camera.transform.Rotate(Vector3.up, -40f);
		EngineHost.RunFrames(3);
		Assert.InRange(panel.anchoredPosition.x, -20.1f, -19.9f);

		// Deactivating the point removes the prefab it created.
		point.gameObject.SetActive(false);
		EngineHost.RunFrame();
		Assert.Equal(0, point.transform.childCount);
	}

	[Fact]
	public void AScrollbarShowsWhileScrolledAndFadesAfter()
	{
		var bar = Build<Scrollbar>("Bar", b => b.gameObject.AddComponent<Image>());
		bar.gameObject.AddComponent<ScrolBarAutoHider>();
		// After one idle second the bar is fully transparent; scrolling shows it, and 1.5 s later
		// it fades again.
		EngineHost.RunSeconds(1f);
		var image = bar.GetComponent<Image>();
		Assert.Equal(0f, image.color.a);

		bar.value = 0.5f;
		EngineHost.RunFrame();
		Assert.True(image.color.a > 0.9f);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(0f, image.color.a);
	}
}
