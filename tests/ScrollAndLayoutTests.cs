using System.Collections.Generic;
using System.Linq;
using Daltalia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScrollRectTests : TestBase
{
  RectTransform content;
  Scrollbar scrollbar;

  class BoundsCountingScrollRect : ScrollRectExtended
  {
    public int BoundsChanges;
    protected override void ContentBoundsChanged() { BoundsChanges++; }
  }

  /// <summary>A 400 x 400 view at (100, 100) showing the top of a 1000 x 1000 content.</summary>
  ScrollRectExtended View(ScrollRectExtended.MovementType movement, bool inertia)
  {
    Player.BuildScene();
    Canvas canvas = Host.NewCanvas("Canvas");
    GameObject view = Ui.Rect("View", canvas.transform, 100f, 100f, 400f, 400f);
    var go = new GameObject("Content", typeof(RectTransform));
    go.transform.SetParent(view.transform, false);
    go.AddComponent<Image>();
    content = (RectTransform)go.transform;
    content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 1f);
    content.sizeDelta = new Vector2(1000f, 1000f);
    scrollbar = Ui.Rect("Scrollbar", canvas.transform, 600f, 100f, 20f, 400f).AddComponent<Scrollbar>();
    return Ui.Add<BoundsCountingScrollRect>(view, s =>
    {
      s.content = content;
      s.movementType = movement;
      s.intertia = inertia;
      s.verticalScrollbar = scrollbar;
    });
  }

  /// <summary>Presses at from, moves past the drag threshold there, then on by travel, a frame a step.</summary>
  static void Drag(Vector2 from, Vector2 travel, bool release = true)
  {
    Host.PointerDown(from);
    Host.PointerMove(from + new Vector2(0f, 10f));
    for(int i = 1; i <= 4; i++)
    {
      Host.PointerMove(from + new Vector2(0f, 10f) + travel * (i / 4f));
      Host.Frame();
    }
    if(release)
    {
      Host.PointerUp(from + new Vector2(0f, 10f) + travel);
    }
  }

  [Fact]
  public void DragScrollsAndScrollbarFollows()
  {
    ScrollRectExtended view = View(ScrollRectExtended.MovementType.Elastic, false);
    Host.Frame();
    Assert.Equal(1f, view.verticalNormalizedPosition, 3);
    Assert.Equal(0.4f, scrollbar.size, 3);

    Drag(new Vector2(300f, 300f), new Vector2(0f, 300f));
    Host.Frame();
    // The content rose by the drag: half of its 600 pixel scroll range. Horizontally it cannot move.
    Assert.Equal(new Vector2(0f, 300f), content.anchoredPosition);
    Assert.Equal(0.5f, view.verticalNormalizedPosition, 3);
    Assert.Equal(0.5f, scrollbar.value, 3);

    view.normalizedPosition = new Vector2(0f, 0f);
    Assert.Equal(600f, content.anchoredPosition.y, 3);
    scrollbar.value = 1f;
    Assert.Equal(0f, content.anchoredPosition.y, 3);

    // Subclasses hear of a change of the content's size alone.
    var counting = (BoundsCountingScrollRect)view;
    int changes = counting.BoundsChanges;
    Host.Frame(2);
    Assert.Equal(changes, counting.BoundsChanges);
    content.sizeDelta = new Vector2(1200f, 1100f);
    Host.Frame();
    Assert.Equal(changes + 1, counting.BoundsChanges);

    // A view enabled before its content is given waits for it.
    Ui.Rect("Empty", view.transform.parent, 0f, 0f, 100f, 100f).AddComponent<ScrollRectExtended>();
    Host.Frame();
    Assert.Empty(Host.Errors);
  }

  [Fact]
  public void ElasticSpringsBackClampedStopsUnrestrictedStays()
  {
    ScrollRectExtended view = View(ScrollRectExtended.MovementType.Elastic, false);
    Host.Frame();
    Drag(new Vector2(300f, 300f), new Vector2(0f, -200f), false);
    // Pulled past the top it gives way, damped.
    Assert.InRange(content.anchoredPosition.y, -199f, -1f);
    // It springs back in unscaled time, in a paused menu too.
    Time.timeScale = 0f;
    Host.PointerUp(new Vector2(300f, 110f));
    Host.Frame(60);
    Assert.Equal(0f, content.anchoredPosition.y, 1);

    Host.Reset();
    View(ScrollRectExtended.MovementType.Clamped, false);
    Host.Frame();
    Drag(new Vector2(300f, 300f), new Vector2(0f, -200f));
    Assert.Equal(0f, content.anchoredPosition.y);

    Host.Reset();
    View(ScrollRectExtended.MovementType.Unrestricted, false);
    Host.Frame();
    Drag(new Vector2(300f, 300f), new Vector2(0f, -200f));
    Host.Frame(10);
    Assert.Equal(-200f, content.anchoredPosition.y, 3);
  }

  [Fact]
  public void InertiaCarriesOnUntilStopped()
  {
    ScrollRectExtended view = View(ScrollRectExtended.MovementType.Clamped, true);
    Host.Frame();
    Drag(new Vector2(300f, 100f), new Vector2(0f, 200f));
    float released = content.anchoredPosition.y;
    Host.Frame(5);
    float coasting = content.anchoredPosition.y;
    Assert.True(coasting > released);

    view.StopMovement();
    Host.Frame(5);
    Assert.Equal(coasting, content.anchoredPosition.y);
  }
}

public class LayoutTests : TestBase
{
  static RectTransform Child(Transform parent, float width, float height)
  {
    var go = new GameObject("Item", typeof(RectTransform));
    go.transform.SetParent(parent, false);
    var rect = (RectTransform)go.transform;
    rect.sizeDelta = new Vector2(width, height);
    rect.anchoredPosition = new Vector2(0f, -500f);
    return rect;
  }

  static CustomGridLayoutGroup Grid(Transform parent, CustomGridLayoutGroup.AlignType align, out RectTransform[] items)
  {
    GameObject go = Ui.Rect("Grid", parent, 0f, 0f, 210f, 300f);
    items = new[] { Child(go.transform, 100f, 40f), Child(go.transform, 80f, 40f), Child(go.transform, 60f, 40f) };
    return Ui.Add<CustomGridLayoutGroup>(go, g =>
    {
      g.AlignBehavior = align;
      g.cellSize = new Vector2(100f, 50f);
      g.spacing = new Vector2(10f, 10f);
    });
  }

  static Vector2[] Positions(RectTransform[] items) { return items.Select(i => i.anchoredPosition).ToArray(); }

  [Fact]
  public void CustomGridLaysOutInEachMode()
  {
    Canvas canvas = Host.NewCanvas("Canvas");
    GameObject panel = Ui.Rect("Panel", canvas.transform, 0f, 0f, 210f, 100f);
    RectTransform[] cells, fit, row, across;
    CustomGridLayoutGroup fixedCells = Grid(panel.transform, CustomGridLayoutGroup.AlignType.GridFixedCellSizeAlign, out cells);
    fixedCells.AutoAdjustSize = true;
    CustomGridLayoutGroup fitGrid = Grid(panel.transform, CustomGridLayoutGroup.AlignType.GridFitElements, out fit);
    Grid(panel.transform, CustomGridLayoutGroup.AlignType.SingleAxeFitElements, out row);
    Grid(panel.transform, CustomGridLayoutGroup.AlignType.SingleAxeOnlyFitElements, out across);
    Host.Frame();

    // Fixed cells: two 100 x 50 cells a row, each item sized to its cell; the grid fits its rows.
    Assert.Equal(new[] { new Vector2(50f, -25f), new Vector2(160f, -25f), new Vector2(50f, -85f) }, Positions(cells));
    Assert.Equal(new Vector2(100f, 50f), cells[1].sizeDelta);
    Assert.Equal(new Vector2(210f, 110f), ((RectTransform)fixedCells.transform).sizeDelta);
    // Fit: items keep their sizes and wrap when the next one does not fit the width.
    Assert.Equal(new[] { new Vector2(50f, -20f), new Vector2(150f, -20f), new Vector2(30f, -70f) }, Positions(fit));
    Assert.Equal(new Vector2(80f, 40f), fit[1].sizeDelta);
    // One row never wraps; the "only" mode places the start axis alone.
    Assert.Equal(new[] { new Vector2(50f, -20f), new Vector2(150f, -20f), new Vector2(230f, -20f) }, Positions(row));
    Assert.Equal(new[] { new Vector2(50f, -500f), new Vector2(150f, -500f), new Vector2(230f, -500f) }, Positions(across));

    // Mirrored from the upper right corner, the first cell takes the right slot.
    fixedCells.startCorner = GridLayoutGroup.Corner.UpperRight;
    Host.Frame();
    Assert.Equal(new Vector2(160f, -25f), cells[0].anchoredPosition);

    // A wrapped line starts below the tallest item of the line before; fixed cells narrower than
    // one cell stack in one column.
    fit[1].sizeDelta = new Vector2(80f, 60f);
    LayoutRebuilder.MarkLayoutForRebuild((RectTransform)fitGrid.transform);
    fixedCells.AutoAdjustSize = false;
    ((RectTransform)fixedCells.transform).sizeDelta = new Vector2(50f, 110f);
    Host.Frame(2);
    Assert.Equal(new Vector2(30f, -90f), fit[2].anchoredPosition);
    Assert.Equal(170f, fixedCells.minHeight);
  }

  [Fact]
  public void AutoSizeTargetFollowsCarrierAndShowsScrollbar()
  {
    Canvas canvas = Host.NewCanvas("Canvas");
    RectTransform target = (RectTransform)Ui.Rect("Target", canvas.transform, 0f, 0f, 100f, 100f).transform;
    RectTransform scrollView = (RectTransform)Ui.Rect("ScrollView", target, 0f, 0f, 400f, 400f).transform;
    GameObject bar = Ui.Rect("Scrollbar", target, 0f, 0f, 20f, 400f);
    bar.SetActive(false);
    GameObject carrier = Ui.Rect("Carrier", scrollView, 0f, 0f, 100f, 100f);
    Ui.Add<AutoSizeTarget>(carrier, a =>
    {
      a.target = target;
      a.scrollView = scrollView;
      a.verticalScrollbar = (RectTransform)bar.transform;
      a.padding = new RectOffset(10, 10, 10, 10);
      a.maxSize = new Vector2(400f, 400f);
    });

    ((RectTransform)carrier.transform).sizeDelta = new Vector2(300f, 500f);
    // Too tall for the largest size: the scroll bar is due, and the view makes room for it.
    Assert.Equal(new Vector2(320f, 400f), target.sizeDelta);
    Assert.Equal(new Vector2(380f, 400f), scrollView.sizeDelta);
    Assert.False(bar.activeSelf);
    Host.Frame();
    Assert.True(bar.activeSelf);
    Assert.Equal(new Vector2(340f, 400f), target.sizeDelta);
  }

  [Fact]
  public void PendingRequestsRunBeforeCanvasesRender()
  {
    var ran = new List<string>();
    PendingLayoutManager.AddRequest(() =>
    {
      ran.Add("first");
      PendingLayoutManager.AddRequest(() => ran.Add("added while running"));
    });
    PendingLayoutManager.AddRequest(() => ran.Add("second"));
    Assert.Empty(ran);
    Host.Frame();
    Assert.Equal(new[] { "first", "second", "added while running" }, ran);
    Assert.Single(Object.FindObjectsOfType<PendingLayoutManager>());

    // A request that throws runs once; the ones behind it run on the next frame.
    PendingLayoutManager.AddRequest(() => { ran.Add("throws"); throw new System.InvalidOperationException("gone"); });
    PendingLayoutManager.AddRequest(() => ran.Add("after"));
    Host.Frame(2);
    Assert.Equal(new[] { "throws", "after" }, ran.Skip(3));
  }

  [Fact]
  public void AutosizeByContentFitsItsChildren()
  {
    Canvas canvas = Host.NewCanvas("Canvas");
    GameObject box = Ui.Rect("Box", canvas.transform, 100f, 100f, 10f, 10f);
    // Its children hang from its centre, which stays put as it grows.
    ((RectTransform)box.transform).pivot = new Vector2(0.5f, 0.5f);
    Ui.Add<AutosizeByContent>(box, a => { });
    Ui.Rect("A", canvas.transform, 100f, 100f, 50f, 30f).transform.SetParent(box.transform, true);
    Ui.Rect("B", canvas.transform, 120f, 150f, 100f, 20f).transform.SetParent(box.transform, true);
    Assert.Equal(new Vector2(120f, 70f), ((RectTransform)box.transform).sizeDelta);
    // The last child leaving leaves an empty content, not an infinite one.
    box.transform.GetChild(1).SetParent(canvas.transform, true);
    box.transform.GetChild(0).SetParent(canvas.transform, true);
    Assert.Equal(Vector2.zero, ((RectTransform)box.transform).sizeDelta);
  }

  [Fact]
  public void HandlesResizeAndMoveByTheDrag()
  {
    Player.BuildScene();
    Canvas canvas = Host.NewCanvas("Canvas");
    RectTransform window = (RectTransform)Ui.Rect("Window", canvas.transform, 100f, 100f, 300f, 200f).transform;
    GameObject title = Ui.Rect("Title", window, 100f, 280f, 300f, 20f);
    title.AddComponent<Image>();
    title.AddComponent<MoveElement>();
    GameObject corner = Ui.Rect("Corner", canvas.transform, 390f, 90f, 20f, 20f);
    corner.AddComponent<Image>();
    Ui.Add<SizeElement>(corner, s =>
    {
      s.Target = window;
      s.sizeAnchor = new Vector2(1f, -1f);
      s.moveAnchor = new Vector2(0f, 1f);
    });

    // The title bar drags along with the pointer from where the drag began.
    Host.PointerDown(new Vector2(200f, 290f));
    Host.PointerMove(new Vector2(210f, 290f));
    Host.PointerMove(new Vector2(270f, 390f));
    Host.PointerUp(new Vector2(270f, 390f));
    Assert.Equal(new Vector3(160f, 380f, 0f), title.transform.position);

    Host.PointerDown(new Vector2(400f, 100f));
    Host.PointerMove(new Vector2(410f, 100f));
    Host.PointerMove(new Vector2(460f, 70f));
    Host.PointerUp(new Vector2(460f, 70f));
    // 50 wider and 30 taller, moved down by the 30 so its top stays.
    Assert.Equal(new Vector2(350f, 230f), window.sizeDelta);
    Assert.Equal(new Vector3(100f, 70f, 0f), window.position);
  }
}
