/*
 * Finds a sound effect by type in the asset's list and plays it on one shared audio source made on
 * first play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GG_Audio
{
	public enum AudioEffectsTypes
	{
		goldChanged,
		breakChain,
		equipWeapon,
		equipArmor
	}

	/// <summary>
	/// The game's sound effects (Resources/AudioEffectAsset), played on one audio source that lives
	/// across scenes.
	/// </summary>
	public class AudioEffectAsset : ScriptableObject
	{
		private static AudioEffectAsset _inst;
		private AudioSource _source;

		public List<AudioEffect> Effects = new List<AudioEffect>();

		public static AudioEffectAsset Inst
		{
			get
			{
				if (_inst == null)
					_inst = Resources.Load<AudioEffectAsset>("AudioEffectAsset");
				return _inst;
			}
		}

		public void Play(AudioEffectsTypes type)
		{
			// The first entry of the type wins; a type with no entry plays nothing.
			var effect = Effects.Find(e => e.Type == type);
			if (effect == null)
				return;
			// DontDestroyOnLoad keeps the source across scene loads; if it is ever destroyed, this
			// check makes a new one.
			if (_source == null)
			{
				var go = new GameObject("AudioEffects");
				DontDestroyOnLoad(go);
				_source = go.AddComponent<AudioSource>();
			}
			_source.PlayOneShot(effect.Clip);
		}

		[Serializable]
		public class AudioEffect
		{
			public AudioEffectsTypes Type;
			public AudioClip Clip;
		}
	}
}
