/*
 * Builds each run's track by chaining segment prefabs end to start. A New start picks a colour
 * scheme and a template: test indexes or the funnel's list, plus the common end piece. Every start
 * destroys the old segments, prepends a start piece chosen by start type, spawns the template in
 * order, and splits the last piece off as EndSegment. The old end piece survives as
 * PreviousEndSegment until the coin reaches the second segment.
 */
using System.Collections.Generic;
using UnityEngine;
using HyperCasual.Data;
using HyperCasual.Extensions;
using CoinRush.Data;
using CoinRush.Enums;
using CoinRush.Extensions;
using CoinRush.Utilities;
using System.Linq;

namespace CoinRush.Components
{
	public class LevelLayoutManager : MonoBehaviour
	{
		public CommonSegmentData CommonSegments;
		public ColorSchemeMap SchemeMap;
		public LevelSegmentListData TestPackage;
		public List<int> TestIndexes;
		public LevelEndSegment EndSegment;
		public LevelEndSegment PreviousEndSegment;

		/// <summary>
		/// World point where the next spawned segment's start marker is placed; reset to the origin
		/// each run.
		/// </summary>
		private Vector3 _next_position;

        public int CurrentSegmentIndex { get; private set; }
		public ColorSchemeData ColorScheme { get; private set; }
		public List<GameObject> LayoutTemplate { get; private set; }
		public List<GameObject> Layout { get; private set; }
		public float LevelSize { get; private set; }

		public RunManager Run { get { return RunManager.Instance; } }
		public RunStartType StartType { get { return Run.StartType; } }
		/// <summary>
		/// Checks only the package target; CheckTestingSet also needs non-empty TestIndexes before
		/// the test layout is used.
		/// </summary>
		public bool TestingSegmentsEnabled { get { return TestPackage.Target != null; } }

		public LevelLayoutManager SetCurrentSegmentIndex(int value)
        {
			Debug.LogFormat("LevelLayoutManager::Setting Current::{0}", value);
			CurrentSegmentIndex = value;

			return this;
        }

		public LevelEndSegment FindEndSegment()
        {
			return Layout.GetLast().GetComponent<LevelEndSegment>();
		}

		public void Initialize()
        {
			// Replaces the map asset with a copy from InstantiateData, so later scheme lookups use
			// the copy.
			SchemeMap = InstantiateData.Perform(SchemeMap);
			// Subscribes once per call; calling Initialize twice would advance CurrentSegmentIndex
			// twice per segment.
			Coin.Instance.EnteringSegment += HandleCoinEnteredSegment;
		}

		public void HandleRunFailed()
		{
			Debug.Log("LevelLayoutManager::Handling Run Failed");

			// Both end pieces are held outside Layout, so they must be destroyed here separately.
			if (EndSegment != null)
			{
				Destroy(EndSegment.gameObject);
			}

			if(PreviousEndSegment != null)
            {
				Destroy(PreviousEndSegment.gameObject);
            }
		}

		public void InitializeInRun()
		{
			Debug.Log("LevelLayoutManager::Initializing In Run");
            if (PreviousEndSegment != null)
            {
				// Only the wall is hidden; the old end piece itself stays until
				// HandleCoinEnteredSegment destroys it.
				PreviousEndSegment.Wall.SetActiveState(false);
			}	
		}

		/// <summary>
		/// Order matters: the position resets to the origin, the old layout is destroyed and its
		/// end kept as PreviousEndSegment, then the template is rebuilt only on New, segments are
		/// generated, and the size is read from the new end segment.
		/// </summary>
		public void InitializeForRun()
		{
			Debug.Log("LevelLayoutManager::Initializing For Run");

			_next_position = Vector3.zero;
			DestroyPreviousLayout();
			HandleNewRun();
            GenerateSegments();
			CalculateLevelSize();
		}

		/// <summary>
		/// Only a New start picks a new colour scheme and template; revive and retry starts
		/// reuse the previous ones, so ColorScheme and LayoutTemplate must already be set by an
		/// earlier New.
		/// </summary>
		private void HandleNewRun()
        {
			if(StartType != RunStartType.New)
            {
				return;
            }

			ColorScheme = ColorSchemeSelection.Scheme 
				?? SchemeMap.GetScheme(Run.GetComponent<LevelFunnelManager>().CurrentLevel);
			// Fog and camera background follow the chosen scheme and are left untouched on revive
			// or retry starts.
			RenderSettings.fogColor = ColorScheme.FogColor;
			Run.GetComponent<LevelCamaraManager>().MainCamera.GetComponent<Camera>().backgroundColor = ColorScheme.BackgroundColor;
			GenerateLayoutTemplate();
		}

        private void HandleReviveRun()
        {
			if(StartType != RunStartType.Revive)
            {
				return;
            }

			Debug.Log("LevelLayoutManager::Generating Layout Segments for revive");

			List<GameObject> templateQueue = LayoutTemplate.ToList();
			templateQueue.InsertFirst(SelectStartSegment());

			Layout = new List<GameObject>();
			while (templateQueue.IsEmpty() == false)
            {
				GameObject target = templateQueue.PopFirst();
				Segment segment = GenerateSegment(target)
					.AddMarkers()
					.UpdateScheme(ColorScheme);

				Layout.Add(segment.gameObject);
            }

			EndSegment = Layout.PopLast().GetComponent<LevelEndSegment>();
			InitializeNewStartSegment();
		}

		private void GenerateSegments()
        {
			Debug.Log("LevelLayoutManager::Generating Layout Segments");

			// Works on a copy, so popping entries leaves LayoutTemplate intact for later revives
			// and retries.
			List<GameObject> templateQueue = LayoutTemplate.ToList();
			templateQueue.InsertFirst(SelectStartSegment());

			Layout = new List<GameObject>();
			if (StartType == RunStartType.Revive)
			{
				bool canBeIncluded = false;
				// On revive, segments are skipped until the template entry named after the last
				// active segment; a null name, "NewStart" or "Segment" includes everything. The
				// "Revive" start and "TestEndWelmevia" pieces are always kept.
				string activeSegment = RunManager.Instance.GetLastActiveSegment() == null ? "NewStart" : RunManager.Instance.GetLastActiveSegment();
				while (templateQueue.IsEmpty() == false)
				{
					GameObject target = templateQueue.PopFirst();
					if (!canBeIncluded)
						if (target.transform.name == activeSegment || activeSegment == "NewStart" || activeSegment == "Segment")
							canBeIncluded = true;

					// Example: with queue [Revive, A, B, C] and last active segment "B", Revive is
					// kept by name, A is skipped, and B and C are spawned.
					if (canBeIncluded || target.transform.name == "Revive" || target.transform.name == "TestEndWelmevia")
					{
						Segment revive = GenerateSegment(target)
							.AddMarkers()
							.UpdateScheme(ColorScheme);

						Layout.Add(revive.gameObject);
					}
				}

			}
            else
            {
				while (templateQueue.IsEmpty() == false)
				{
					GameObject target = templateQueue.PopFirst();
					Segment segment = GenerateSegment(target)
						.AddMarkers()
						.UpdateScheme(ColorScheme);

					Layout.Add(segment.gameObject);
				}
			}
			// The last spawned piece, built from the template's final entry, is taken off Layout
			// and kept as EndSegment, so DestroyPreviousLayout leaves it alive.
			EndSegment = Layout.PopLast().GetComponent<LevelEndSegment>();
			InitializeNewStartSegment();
		}

		private void GenerateSegmentsRevive()
        {
			Debug.Log("LevelLayoutManager::Generating Layout Segments");

			List<GameObject> templateQueue = LayoutTemplate.ToList();
			templateQueue.InsertFirst(SelectStartSegment());

			Layout = new List<GameObject>();
			while (templateQueue.IsEmpty() == false)
			{
				GameObject target = templateQueue.PopFirst();
				Segment segment = GenerateSegment(target)
					.AddMarkers()
					.UpdateScheme(ColorScheme);

				Layout.Add(segment.gameObject);
			}

			EndSegment = Layout.PopLast().GetComponent<LevelEndSegment>();
			InitializeNewStartSegment();
		}

		public Segment GenerateSegment(GameObject segment_target)
		{
			// Generate segment
			Segment segment = Utils.SpawnObject(segment_target, transform, true).GetComponent<Segment>();
			// Offsets by the start marker's local position so that marker lands on _next_position.
			// Example: next (0,0,10) and StartPos local (0,0,-2) place an unrotated, unscaled
			// segment at (0,0,12).
			segment.transform.position = _next_position - segment.StartPos.localPosition;
			// The end marker's world position becomes the anchor for the following segment.
			_next_position = segment.EndPos.position; 
			
			return segment;
		}

		private void InitializeNewStartSegment()
		{
			LevelNewStartSegment firstSegment = Layout[0].GetComponentInChildren<LevelNewStartSegment>();
			// Nothing happens if the first segment has no such component in itself or its
			// children.
			if (firstSegment != null)
			{
				firstSegment.InitializeForRun();
			}
		}

		private void HandleCoinEnteredSegment(object sender, ValueArgs<Segment> args)
		{

			// The index is incremented before the checks, so 0 is reached only from -1, and 1 on
			// the entry after that. Example: from -1, the first entry connects the joystick and
			// the second schedules the old end piece for destruction after 0.5 seconds.
			CurrentSegmentIndex++;
            if (CurrentSegmentIndex == 0)
            {
				Joystick.Instance.Connect().InputListener_TouchScreen(Vector3.zero);
            }
			if (CurrentSegmentIndex == 1 && PreviousEndSegment != null)
			{
				Destroy(PreviousEndSegment.gameObject, 0.5f);
			}
		}

		private void GenerateLayoutTemplate()
        {
			Debug.Log("LevelLayoutManager::Generating Layout Template");

			LayoutTemplate = CheckTestingSet()
				? GenerateTestLayout()
				: GetComponent<LevelFunnelManager>().GenerateLayoutTemplate();

			// Appended last, so it is the final entry the generators spawn and later split off as
			// EndSegment.
			LayoutTemplate.InsertLast(CommonSegments.End);
        }

		private GameObject SelectStartSegment()
        {
            // A ConsecutiveRuns of 0 picks StartNewRun and any later run picks StartContinueRun;
            // Revive overrides both.
            bool is_first_run = Run.ConsecutiveRuns == 0;

			if(StartType == RunStartType.Revive)
            {
				return CommonSegments.Revive;
            }
            else
            {
				return is_first_run
					? CommonSegments.StartNewRun
					: CommonSegments.StartContinueRun;
			}			
		}

		private List<GameObject> GenerateTestLayout()
		{
			List<GameObject> layout = new List<GameObject>();
			foreach (int index in TestIndexes)
			{
				layout.Add(TestPackage.Target.Segments[index]);
			}

			return layout;
		}

		private void DestroyPreviousLayout()
		{
			// There is nothing to destroy on the first run, and PreviousEndSegment stays as it
			// was.
			if (Layout.IsNullOrEmpty())
			{
				return;
			}

			Debug.Log("LevelLayoutManager::Destroying Previous Layout");
			foreach (GameObject segment in Layout)
			{
				Destroy(segment);
			}

			// EndSegment was never in Layout, so the loop leaves it alive and it is handed on
			// here.
			PreviousEndSegment = EndSegment;
		}

		private void CalculateLevelSize()
        {
			// Passing true also finds a FinishLine on an inactive child. Example: a finish at z
			// 250 gives LevelSize 249.
			float position = EndSegment.GetComponentInChildren<FinishLine>(true).transform.position.z;
			LevelSize = position - 1;
        }

		private bool CheckTestingSet()
		{
			return TestPackage.Target != null && !TestIndexes.IsNullOrEmpty();
		}
	}
}
