/*
 * Builds NGUI scroll views, grids and progress bars from bare GameObjects and checks three game
 * helpers on them. The helpers are NGUIUtils.ScrollToChild, the GridContentManager that gives
 * content only to slots near the visible area and reuses it, and ProgressBarLimiter. The shared
 * view is a 200 × 200 soft-clipped panel centred on the origin and scrolling vertically. It holds
 * a vertical grid of 100-unit cells shifted 30 up. Set writes the serialized private fields that
 * the manager and slot would otherwise get from a scene. EngineLoop.Step runs an engine frame
 * after setup, before positions are checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scroll.Content;
using UnityEngine;
using Utils.Ngui;
using Xunit;

namespace Game.Tests
{
	public class NguiTests : EngineTest
	{
		static UIScrollView CreateScrollView()
		{
			var go = new GameObject("scroll");
			var panel = go.AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.SoftClip;
			// The clip region is (centre x, centre y, width, height), so visible y runs from −100
			// to 100.
			panel.baseClipRegion = new Vector4(0f, 0f, 200f, 200f);
			var scroll = go.AddComponent<UIScrollView>();
			scroll.movement = UIScrollView.Movement.Vertical;
			return scroll;
		}

		static UIGrid CreateGrid(Transform parent)
		{
			var grid = new GameObject("grid").AddComponent<UIGrid>();
			grid.transform.SetParent(parent, false);
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 100f;
			// With 100-unit cells stacked downward from y = 30, cell i is centred at 30 − 100·i.
			// Cell 0 spans −20..80, while cell 6 sits at −570, far below the window.
			grid.transform.localPosition = new Vector3(0f, 30f, 0f);
			return grid;
		}

		static void Set(object target, string field, object value)
		{
			// GetField on a derived type does not return private fields declared in a base class.
			// Each class up the chain is therefore searched with DeclaredOnly.
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value);
				return;
			}
			// Reached only when no class in the chain declares the name.
			throw new System.MissingFieldException(field);
		}

		[Fact]
		public void ScrollViewScrollsToAChildOutOfSight()
		{
			var scroll = CreateScrollView();
			var grid = CreateGrid(scroll.transform);
			var cells = Enumerable.Range(0, 8).Select(i =>
			{
				var cell = new GameObject("cell" + i).AddComponent<UIWidget>();
				cell.transform.SetParent(grid.transform, false);
				cell.width = 100;
				cell.height = 100;
				return cell;
			}).ToList();
			grid.Reposition();
			EngineLoop.Step();
			var panel = scroll.GetComponent<UIPanel>();
			Assert.True(panel.IsVisible(cells[0]));
			Assert.False(panel.IsVisible(cells[6]));

			// instant: true moves the view at once, so visibility can be checked without stepping.
			NGUIUtils.ScrollToChild(scroll, cells[6].transform, instant: true);
			Assert.True(panel.IsVisible(cells[6]));
			Assert.False(panel.IsVisible(cells[0]));
		}

		sealed class Card : BaseContent
		{
			/// <summary>
			/// Counts Awake calls across all Card instances. The test resets the count and compares
			/// it to show that content is reused rather than created.
			/// </summary>
			public static int created;
			public BaseContentData data;
			void Awake() { created++; }
			public override void SetData(BaseContentData d) { data = d; }
		}

		[Fact]
		public void GridContentManagerRecyclesContentAsTheViewMoves()
		{
			Card.created = 0;
			var prefabs = new GameObject("prefabs");
			// The prefabs sit under an inactive object so they stay out of the active scene, and
			// instances are made from them.
			prefabs.SetActive(false);
			var slotPrefab = new GameObject("slot").AddComponent<BaseContentSlot>();
			slotPrefab.transform.SetParent(prefabs.transform, false);
			slotPrefab.widget.width = 100;
			slotPrefab.widget.height = 100;
			var contentParent = new GameObject("content");
			contentParent.transform.SetParent(slotPrefab.transform, false);
			Set(slotPrefab, "_contentParent", contentParent.transform);
			var cardPrefab = new GameObject("card").AddComponent<Card>();
			cardPrefab.transform.SetParent(prefabs.transform, false);

			var scroll = CreateScrollView();
			var grid = CreateGrid(scroll.transform);
			var managerObject = new GameObject("manager");
			// The manager object stays inactive while its fields are set. Unity defers Awake and
			// OnEnable for a component added to an inactive object until activation, so they see
			// the filled fields.
			managerObject.SetActive(false);
			var manager = managerObject.AddComponent<GridContentManager>();
			Set(manager, "_scrollView", scroll);
			Set(manager, "_grid", grid);
			Set(manager, "_slotPrefab", slotPrefab);
			Set(manager, "_contentPrefab", cardPrefab);
			Set(manager, "_poolParent", new GameObject("pool").transform);
			managerObject.SetActive(true);

			manager.TryInit();
			var data = Enumerable.Range(0, 10).Select(_ => new BaseContentData()).ToList();
			manager.SetData(data);
			grid.Reposition();
			EngineLoop.Step();
			manager.ManualUpdate();
			var shown = Enumerable.Range(0, 10).Where(i => manager.GetSlot(i).content != null).ToList();
			// Cells 0 and 1 reach into the window, with cell 1 spanning −120..−20. Cell 2 starts
			// at −120, out of sight, so only two slots get content.
			Assert.Equal(new[] { 0, 1 }, shown);
			Assert.Same(data[1], ((Card)manager.GetSlot(1).content).data);
			int createdAtStart = Card.created;

			// Moving the content up 530 centres cell i at 560 − 100·i. Cells 5, 6 and 7 sit at 60,
			// −40 and −140, each 100 tall, so they reach into ±100.
			scroll.MoveRelative(new Vector3(0f, 530f, 0f));
			shown = Enumerable.Range(0, 10).Where(i => manager.GetSlot(i).content != null).ToList();
			Assert.Equal(new[] { 5, 6, 7 }, shown);
			Assert.Same(data[6], ((Card)manager.GetSlot(6).content).data);
			// The count is unchanged because the three shown cards are the ones made at the start,
			// moved to the new slots.
			Assert.Equal(createdAtStart, Card.created);
		}

		[Fact]
		public void ProgressBarLimiterClampsTheChildBar()
		{
			var go = new GameObject("bars");
			var parent = new GameObject("parent").AddComponent<UIProgressBar>();
			var child = new GameObject("child").AddComponent<UIProgressBar>();
			var limiter = go.AddComponent<ProgressBarLimiter>();
			limiter.progressBarParent = parent;
			limiter.progressBarChild = child;
			limiter.limitValue = 0.5f;
			limiter.limit = ProgressBarLimiter.LimitMode.whenHiger;
			// whenHiger caps the child at limitValue while the parent is above it: a parent of 0.8
			// gives 0.5, and 0.3 passes through unchanged.
			EngineLoop.Step();

			parent.value = 0.8f;
			limiter.ProgressBarReposition();
			Assert.Equal(0.5f, child.value);
			parent.value = 0.3f;
			limiter.ProgressBarReposition();
			Assert.Equal(0.3f, child.value);

			// whenLower raises the child to limitValue while the parent is below it, so a parent
			// still at 0.3 gives 0.5.
			limiter.limit = ProgressBarLimiter.LimitMode.whenLower;
			limiter.ProgressBarReposition();
			Assert.Equal(0.5f, child.value);
		}
	}
}
