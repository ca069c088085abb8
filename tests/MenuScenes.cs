using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using VRStandardAssets.Utils;

// Small stand-ins for the menu scenes' objects, built as a scene load builds them.
public static class MenuScenes
{
	// A labelled gaze button: woken after its VRInteractiveItem, label and fields exist.
	public static T Pressable<T>(string name, Transform parent, params (string field, object value)[] fields) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		go.AddComponent<VRInteractiveItem>();
		go.AddComponent<Text>();
		T script = go.AddComponent<T>();
		foreach ((string field, object value) in fields)
			Engine.Set(script, field, value);
		go.SetActive(true);
		return script;
	}

	// Gaze and tap.
	public static void Press(GameObject button)
	{
		button.GetComponent<VRInteractiveItem>().Down();
	}

	// A script whose Text fields each get a label of their own.
	public static T Labelled<T>(string name, params (string field, object value)[] fields) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (field.FieldType == typeof(Text))
				field.SetValue(script, new GameObject(field.Name).AddComponent<Text>());
		foreach ((string field, object value) in fields)
			Engine.Set(script, field, value);
		go.SetActive(true);
		return script;
	}

	public static string Label(object script, string field)
	{
		return ((Text)script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(script)).text;
	}

	// A credits line or bar under a parent, at a world height.
	public static Transform Line<T>(string name, Transform parent, float y) where T : Graphic
	{
		Transform line = new GameObject(name).AddComponent<T>().transform;
		line.parent = parent;
		line.position = new Vector3(0f, y, 0f);
		return line;
	}

	// The settings canvas: volume sliders in decibels wired as the scene's slider events are,
	// and the casual and intense buttons.
	public static SettingsCanvasController Settings()
	{
		GameObject canvas = new GameObject("SettingsCanvas");
		canvas.SetActive(false);
		SettingsCanvasController settings = canvas.AddComponent<SettingsCanvasController>();
		settings.casualTitle = new GameObject("CasualTitle").AddComponent<Text>();
		settings.intenseTitle = new GameObject("IntenseTitle").AddComponent<Text>();
		settings.bold = new Font();
		settings.black = new Font();
		settings.masterMixer = new AudioMixer();
		settings.musicSlider = Slider(settings.SetMusicVolume);
		settings.sfxSlider = Slider(settings.SetSFXVolume);
		Pressable<VRInteractiveButton>("SettingsCanvasCasual", canvas.transform, ("button", 4));
		Pressable<VRInteractiveButton>("SettingsCanvasIntense", canvas.transform, ("button", 5));
		canvas.SetActive(true);
		return settings;
	}

	private static Slider Slider(UnityEngine.Events.UnityAction<float> target)
	{
		Slider slider = new GameObject("Slider").AddComponent<Slider>();
		slider.minValue = -80f;
		slider.maxValue = 0f;
		slider.onValueChanged.AddListener(target);
		return slider;
	}
}
