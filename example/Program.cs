// The start: plays the engine's part for the game's first scene. It builds the loading scene's
// objects, runs frames and prints what the player sees.
using System;
using UnityEngine;
using UnityEngine.Audio;

public static class Program
{
	public static void Main()
	{
		BuildLoadingScene();
		EngineHost.RunSeconds(1f);

		float music;
		Music.audioMixer.GetFloat("musicVolume", out music);
		Console.WriteLine("Quality level: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Console.WriteLine("Music volume: " + music + " dB");
		Console.WriteLine("Country check: " + _country);
	}

	private static readonly AudioMixerGroup Music = new AudioMixerGroup();
	private static string _country = "pending";

	private static void BuildLoadingScene()
	{
		var root = new GameObject("Loading");
		root.SetActive(false);
		root.AddComponent<QualityAutoSetter>();
		var audio = root.AddComponent<AudioSetterOnStart>();
		Set(audio, "_musicMixer", Music);
		Set(audio, "_effectMixer", new AudioMixerGroup());
		var geo = root.AddComponent<GeoCountry>();
		geo.OnCountryApproved += () => _country = "approved";
		geo.OnGDPRCountryDetected += () => _country = "GDPR country";
		geo.OnFailedDetectCountry += () => _country = "failed (offline)";
		root.SetActive(true);
	}

	// Sets a serialized field as the scene file would.
	private static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
			.SetValue(target, value);
	}
}
