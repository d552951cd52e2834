/*
 * Loads cutscene definitions from every cutscene text asset into one lazily built, shared list and
 * hands out a random one or one looked up by its ID. Reset drops the list, so the next access of
 * all reads the assets again. Each Cutscene is a sequence of Lines, and any Line property the data
 * leaves out keeps its constructor default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEvents;
using UnityEngine;
using YamlDotNet.Serialization;

public class Cutscene
{
	public class AllCutscenes
	{
		public Cutscene[] Cutscenes;

		public AllCutscenes()
		{
			initialize();
		}

		private void initialize()
		{
			List<Cutscene> list = new List<Cutscene>();
			foreach (TextAsset asset in AssetFinder.AllCutsceneAssets)
			{
				// Assets that deserialize to null are skipped rather than failing the whole load.
				Cutscene[] cutscenes = Utils.DeserializeResource<Cutscene[]>(asset);
				if (cutscenes != null)
				{
					foreach (Cutscene item in cutscenes)
					{
						list.Add(item);
					}
				}
			}
			Cutscenes = list.ToArray();
		}
	}

	public enum Member
	{
		None,
		First,
		Last
	}

	public enum Team
	{
		None,
		Player,
		NPC,
		Enemy,
		Boss
	}

	public class Line
	{
		public class Character
		{
			public Team Team { get; set; }

			public Member Member { get; set; }
		}

		public Character Speaker { get; set; }

		public CameraFollow.State Camera { get; set; }

		public Character Face { get; set; }

		public Character Aim { get; set; }

		public float PanTime { get; set; }

		public float Delay { get; set; }

		public string Dialog { get; set; }

		public ShowMessageEvent.Type Type { get; set; }

		public SoundGameEffects.Type Clip { get; set; }

		public string Animate { get; set; }

		/// <summary>
		/// Defaults for properties the data omits: PanTime 1, Delay 2 and the cutscene message
		/// type.
		/// </summary>
		public Line()
		{
			PanTime = 1f;
			Delay = 2f;
			Type = ShowMessageEvent.Type.Cutscene;
		}
	}

	private static AllCutscenes _all;

	[YamlMember(Alias = "id")]
	public string ID { get; set; }

	public Character.Faction Faction { get; set; }

	public MissionType MissionType { get; set; }

	public Line[] Lines { get; set; }

	public static void Reset()
	{
		_all = null;
	}

	/// <summary>
	/// Built on first access and cached until Reset clears it.
	/// </summary>
	public static AllCutscenes all
	{
		get
		{
			if (_all == null)
			{
				_all = new AllCutscenes();
			}
			return _all;
		}
	}

	/// <summary>
	/// Picks from all loaded cutscenes through Utils.GetRandom.
	/// </summary>
	public static Cutscene New(Mission mission)
	{
		return Utils.GetRandom(all.Cutscenes);
	}

	public static Cutscene New(string ID)
	{
		// Returns null when no cutscene has a matching ID; with duplicate IDs the first loaded
		// wins.
		return all.Cutscenes.FirstOrDefault((Cutscene c) => c.ID == ID);
	}
}
