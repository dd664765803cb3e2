/*
 * Builds a three-page scroll view in code and wires a PageIndicator and a ScrollRectSnap into it.
 * Set assigns a named private field and returns the component, so the calls chain. Drags are
 * driven through the event system, and each drag lets the snap run for 120 frames.
 */
using System.Collections.Generic;
using Assets.Scripts.UI;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>A paged scroll view: it snaps to the page it is dragged or flung toward and shows that page.</summary>
	public class PagedScrollTests : EngineTest
	{
		[Fact]
		public void ADragSnapsToTheNearestPageAndAFlingMovesOnePage()
		{
			var markers = new[] { new GameObject("Page0"), new GameObject("Page1"), new GameObject("Page2") };
			var view = new GameObject("Scroll", typeof(RectTransform), typeof(ScrollRect));
			var indicator = view.AddComponent<PageIndicator>().Set("_pageMarkers", markers);
			var done = new List<int>();
			var scrollDone = new ScrollDoneEvent();
			scrollDone.AddListener(done.Add);
			view.AddComponent<ScrollRectSnap>().Set("_screens", 3).Set("_pageIndicator", indicator).Set("_scrollDone", scrollDone);
			var scroll = view.GetComponent<ScrollRect>();
			// One frame lets the components start before any drag.
			Host.RunFrame();

			void Drag(float to, float velocity)
			{
				var pointer = new PointerEventData(EventSystem.current);
				ExecuteEvents.Execute(view, pointer, ExecuteEvents.dragHandler);
				scroll.horizontalNormalizedPosition = to;
				scroll.velocity = new Vector2(velocity, 0);
				ExecuteEvents.Execute(view, pointer, ExecuteEvents.endDragHandler);
				Host.RunFrames(120);
			}

			// With three pages the snap points are 0, 0.5 and 1. A slow drag to 0.35 is nearer
			// 0.5, so it settles on page 1, and only the second marker is active.
			Drag(0.35f, 0);
			Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 2);
			Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(markers, m => m.activeSelf));
			// A fling of -1000 moves one page past page 1, to 1, even though 0.6 is nearest 0.5.
			Drag(0.6f, -1000);
			Assert.Equal(1f, scroll.horizontalNormalizedPosition, 2);
			// The drags end on pages 1 and 2, so the leading 0 was reported before either drag.
			Assert.Equal(new[] { 0, 1, 2 }, done);
		}
	}
}
