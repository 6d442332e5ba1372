using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaTia.Framework.Data.Properties
{
	public enum TutorialStepType
	{
		SimpleHint,
		PushButton,
		Move,
		MoveToOpponent,
		ShowTip,
		CommandOpponent,
		HitOpponent,
		MoveOpponentToPlayer,
		FinishBattle,
		HitUntilEmptyEnergy,
		BlockHits,
		HitWithHeavyAttack,
		Dodge,
		Kick,
		ShowComics,
		EnsurePadSelected
	}

	public enum TutorialAiBehaviourType
	{
		NoneBot,
		MoveToPoint,
		Attack,
		SequenceAttack
	}

	public enum UserActionType
	{
		Undefined,
		Defence,
		Kick,
		Attack,
		MainMenuBack
	}

	/// <summary>
	/// One step of a tutorial: its kind, its message, the element it points at, what it hides,
	/// locks and slows down, and the hint prefabs it shows.
	/// </summary>
	[Serializable]
	public class TutorialStepProperty
	{
		public TutorialStepType StepType;
		public string MessageKey = "";
		public string SecondaryMessage = "";
		public UiManageablePanelType ManageablePanelType;
		public UiManageableElementType ManageableElementType;
		public bool HighlightTargetElement;
		public bool UseFade;
		public float TimeScale = 1f;
		public TutorialAiBehaviourType AiBehaviourType;
		// The step index a restart resumes at; -1 resumes at this step.
		public int SaveStepId = -1;
		public List<TutorialDisableElementProperty> DisableElementList = new List<TutorialDisableElementProperty>();
		public List<DisableUserActionProperty> DisableUserActionList = new List<DisableUserActionProperty>();
		// Resources paths of the hint prefabs.
		public List<string> Prefabs = new List<string>();

		public IEnumerable<GameObject> PrefabProperties
		{
			get { return Prefabs.Select(p => Resources.Load<GameObject>(p)); }
		}
	}

	[Serializable]
	public class TutorialDisableElementProperty
	{
		public UiManageablePanelType ManageablePanelType;
		public UiManageableElementType ManageableElementType;
	}

	[Serializable]
	public class DisableUserActionProperty
	{
		public UserActionType UserActionType;
		public bool Enable;
	}
}
