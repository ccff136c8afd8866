/*
 * Holds the on-screen grid of gem elements for a match-3 board and turns pointer input over a box
 * collider into grid cells. Elements live in a flat array indexed x + y * width. Initialize clears
 * any earlier board, copies the size and valid points from a logical Field, then takes pooled
 * elements from ElementsFactory and places them under this transform. Press, drag and release
 * events are mapped through the camera into collider-local coordinates, then into cell points that
 * feed a FingerMovementListener. On release the recorded path is replayed and checked against the
 * last cell, and GetField rebuilds a logical Field from the colors currently shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using M3.Controller;
using UnityEngine;
using UnityEngine.Serialization;

namespace M3.Components
{
    public class Match3Field : MonoBehaviour
    {
        /// <summary>
        /// Searches under the back container, or under this transform when no container is set, and
        /// caches the first UIWidget so later calls skip the search; throws when none exists, which
        /// keeps the NotNull contract.
        /// </summary>
        [NotNull]
        public UIWidget GetAnyBackWidget()
        {
            if (_cachedBackWidget != null)
            {
                return _cachedBackWidget;
            }

            var parent = _fieldBackContainer != null ? _fieldBackContainer : transform;
            _cachedBackWidget = parent.GetComponentInChildren<UIWidget>();
            if (_cachedBackWidget == null)
            {
                throw new InvalidOperationException("Cant find any back widgets");
            }

            return _cachedBackWidget;
        }

        [SerializeField] [CanBeNull] protected Transform _fieldBackContainer;

        [SerializeField]
        [FormerlySerializedAs("Collider")]
        protected BoxCollider _collider;

        public Camera Camera;
        public int CellHeight;
        public int CellWidth;

        /// <summary>
        /// Multiplies cell sizes on each axis when converting between points and local positions;
        /// the default (1, -1) makes x grow rightward and y grow downward, so row 0 sits at the
        /// top.
        /// </summary>
        public Vector2 CoordSpace = new Vector2(1, -1);
        public float ElementScale = 1;

        [NotNull]
        private readonly FingerMovementListener _fingerPath = new FingerMovementListener();

        /// <summary>
        /// Row-major storage of width * height cells; null marks an empty cell, and the whole array
        /// is null after Clear until Initialize runs again.
        /// </summary>
        private Element[] _elements;
        private int _heigth;
        /// <summary>
        /// Copy of the field's valid points; only these cells get elements in Initialize and are
        /// laid out again by RefreshLayout.
        /// </summary>
        [NotNull]
        private readonly List<Point> _validPoints = new List<Point>();
        private int _width;

        [CanBeNull]
        private UIWidget _cachedBackWidget;

        /// <summary>
        /// Null when the pointer lies outside the rectangle built from the collider's center and
        /// size (x and y only), otherwise the pointer's collider-local position.
        /// </summary>
        private Vector2? positionInCollider
        {
            get
            {
                var mousePosition = uiPosInLocalCoordSpace;
                var size = new Rect
                {
                    size = _collider.size,
                    center = _collider.center
                };
                bool isInField = size.Contains(mousePosition);
                if (!isInField)
                {
                    return null;
                }

                return mousePosition;
            }
        }

        /// <summary>
        /// Outside the collider rectangle, the round trip through Rect.PointToNormalized, which
        /// clamps to 0..1, and back through NormalizedToPoint yields the nearest point on the
        /// rectangle's edge.
        /// </summary>
        public Vector2 uiPosInLocalCoordSpaceClampedToCollider
        {
            get
            {
                var mousePosition = uiPosInLocalCoordSpace;
                var size = new Rect
                {
                    size = _collider.size,
                    center = _collider.center
                };
                bool isInField = size.Contains(mousePosition);
                if (isInField)
                {
                    return mousePosition;
                }

                var pointOnCollider = Rect.PointToNormalized(size, mousePosition);
                var point = Rect.NormalizedToPoint(size, pointOnCollider);
                return point;
            }
        }

        /// <summary>
        /// Throws when the collider or Camera is missing; otherwise maps NGUI's last event screen
        /// position to world space, then into the collider transform's local space.
        /// </summary>
        private Vector3 uiPosInLocalCoordSpace
        {
            get
            {
                if (_collider == null)
                {
                    throw new InvalidOperationException("Collider is null");
                }

                if (Camera == null)
                {
                    throw new InvalidOperationException("Camera is null");
                }

                var pointedPos = Camera.ScreenToWorldPoint(UICamera.lastEventPosition);
                var mousePosition = _collider.transform.InverseTransformPoint(pointedPos);
                return mousePosition;
            }
        }

        /// <summary>
        /// Element centers sit at point * cell size, so adding half a cell moves the cell borders
        /// halfway between centers before truncating. Example with CellWidth and CellHeight 100 and
        /// CoordSpace (1, -1): local (130, -260) plus (50, -50) is (180, -310), divided by (100,
        /// -100) gives (1.8, 3.1), which becomes cell (1, 3).
        /// </summary>
        private Point? pointInCollider
        {
            get
            {
                var clickedPoint = positionInCollider;
                if (!clickedPoint.HasValue)
                {
                    return null;
                }

                var mousePosition = clickedPoint.Value;
                float cellWidth = CellWidth * CoordSpace.x;
                float cellHeight = CellHeight * CoordSpace.y;

                mousePosition += new Vector2(cellWidth * 0.5f, cellHeight * 0.5f);
                // to get top-left corner of first element
                return new Point((int) (mousePosition.x / cellWidth),
                                 (int) (mousePosition.y / cellHeight));
            }
        }

        public FingerMovementListener fingerMoveEvents => _fingerPath;
        public bool isEnabled => _collider.enabled;

        /// <summary>
        /// Ends any drag in progress as if the finger were lifted, then blocks further input.
        /// </summary>
        public void M3TurnTimerElapsed()
        {
            OnDragEnd();
            PauseUserInteractions();
        }

        /// <summary>
        /// Input is paused by disabling the collider, which isEnabled reports; a second call
        /// returns early.
        /// </summary>
        public void PauseUserInteractions()
        {
            DebugUtils.Log($"Match3Field PauseUserInteractions");
            if (!_collider.enabled)
            {
                return;
            }

            _collider.enabled = false;
        }

        public void ResumeUserInteractions()
        {
            DebugUtils.Log($"Match3Field ResumeUserInteractions");
            _collider.enabled = true;
        }

        /// <summary>
        /// Clear must run first so the old board's elements go back to the factory before the array
        /// is replaced. Cells outside the valid points stay null. The listener receives the new
        /// size last.
        /// </summary>
        public void Initialize([NotNull] Field field, bool isPuzzleMode = false)
        {
            Clear();

            _width = field.width;
            _heigth = field.height;
            _validPoints.Clear();
            _validPoints.AddRange(field.validPoints);
            _elements = new Element[_width * _heigth];
            _validPoints.ForEach(point => { SetElement(point, field[point], isPuzzleMode: isPuzzleMode); });

            _fingerPath.SetupDimensions(_width, _heigth);
        }

        // Avaialable only for puzzle mode
        public void SetElement(Point point, Colors color, bool isPuzzleMode = false)
        {
            var oldElement = GetElement(point);
            if (oldElement != null)
            {
                FreeElement(oldElement);
            }

            // In puzzle mode an element is allocated even for Colors.Undefined; otherwise
            // Undefined leaves the cell empty (null).
            SetElement(point, isPuzzleMode ? AllocateElement(color) : color == Colors.Undefined ? null : AllocateElement(color));
        }

        public void SetElement(Point point, [CanBeNull] Element element)
        {
            _elements[point.x + point.y * _width] = element;
            SetupElementPosition(point, element);
        }

        /// <summary>
        /// Stores the element without moving its transform, for callers that animate it to the new
        /// cell themselves.
        /// </summary>
        public void SetElementWitoutPositionSet(Point point, [CanBeNull] Element element)
        {
            _elements[point.x + point.y * _width] = element;
        }

        /// <summary>
        /// Example: CellWidth 100, CellHeight 80, CoordSpace (1, -1) and point (2, 3) give (200,
        /// -240, 0).
        /// </summary>
        public Vector3 CalcLocalPosition(Point point)
        {
            return new Vector3(point.x * CellWidth * CoordSpace.x,
                               point.y * CellHeight * CoordSpace.y);
        }

        [CanBeNull]
        public Element GetElement(Point point)
        {
            // Throws ArgumentOutOfRangeException when the flat index reaches the array length.
            var idx = point.x + point.y * _width;
            if (idx >= _elements.Length)
            {
                throw new ArgumentOutOfRangeException($"Point out of field: {point}", nameof(point));
            }

            return _elements[idx];
        }

        /// <summary>
        /// Both cells are read before either is written, so neither element is lost; each lands at
        /// its new cell's position, and a null cell is swapped like any other.
        /// </summary>
        public void SwapElements(Point p1, Point p2)
        {
            var element1 = GetElement(p1);
            var element2 = GetElement(p2);
            SetElement(p1, element2);
            SetElement(p2, element1);
        }

        public void SwapElementsWitoutPositionSet(Point p1, Point p2)
        {
            var element1 = GetElement(p1);
            var element2 = GetElement(p2);
            SetElementWitoutPositionSet(p1, element2);
            SetElementWitoutPositionSet(p2, element1);
        }

        /// <summary>
        /// Returns every non-null element to the pool and drops the array, so GetElement fails
        /// until Initialize runs again; calling it twice is harmless.
        /// </summary>
        public void Clear()
        {
            if (_elements == null)
                return;

            foreach (var element in _elements.Where(element => element != null))
            {
                FreeElement(element);
            }

            _elements = null;
            _validPoints.Clear();
        }

        public void CompareVisualStateWithLogic(Field field)
        {
            foreach (var validPoint in field.validPoints)
            {
                var element = GetElement(validPoint);
            }
        }

        /// <summary>
        /// Scans the whole width × height rectangle, not only the valid points; empty cells become
        /// Colors.Undefined.
        /// </summary>
        public Field GetField()
        {
            var f = new Field(_width, _heigth);
            for (int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _heigth; y++)
                {
                    var e = GetElement(new Point(x, y));
                    f[x, y] = e != null ? e.Color : Colors.Undefined;
                }
            }

            return f;
        }

        [InspectorButton, UsedImplicitly]
        private void RefreshLayout()
        {
            _validPoints.ForEach(p =>
            {
                var e = GetElement(p);
                SetupElementPosition(p, e);
            });
        }

        /// <summary>
        /// Scales the pooled element by ElementScale and, when its layer differs, moves it and all
        /// its children onto this field's layer.
        /// </summary>
        private Element AllocateElement(Colors color)
        {
            var element = ElementsFactory.instance.AllocateElement(color);
            element.transform.localScale = Vector3.one * ElementScale;
            if (element.gameObject.layer != this.gameObject.layer)
            {
                element.transform.SetLayerRecursively(this.gameObject.layer);
            }

            return element;
        }

        /// <summary>
        /// Resets the scale to one before pooling so the element is not handed out with this
        /// field's scale.
        /// </summary>
        private void FreeElement(Element element)
        {
            element.transform.localScale = Vector3.one;
            ElementsFactory.instance.FreeElement(element);
        }

        /// <summary>
        /// A null element is ignored; otherwise it is parented here, scaled and placed, and named
        /// after its point and color.
        /// </summary>
        private void SetupElementPosition(Point point, [CanBeNull] Element element)
        {
            if (element == null)
                return;

            element.transform.parent = transform;
            element.transform.localScale = Vector3.one * ElementScale;
            element.transform.localPosition = CalcLocalPosition(point);
            element.name = point + element.Color.ToString();
        }

        [UsedImplicitly]
        private void OnPress(bool press)
        {
            if (press)
                OnStartPress();
            else
                OnDragEnd();
        }

        /// <summary>
        /// Does nothing unless a move is in progress. A release inside the field adds its cell to
        /// the path before EndMove, and the finished path is then checked against that cell; a
        /// release outside ends the path unchecked.
        /// </summary>
        private void OnDragEnd()
        {
            if (!_fingerPath.isMoving)
                return;

            var clickedPoint = pointInCollider;
            if (clickedPoint != null)
            {
                CheckPointIsValid(clickedPoint.Value, _width, _heigth);
                _fingerPath.ContinueMove(clickedPoint.Value);
            }

            var fingerPath = _fingerPath.EndMove();

            if (clickedPoint != null)
            {
                CheckMove(fingerPath, clickedPoint.Value, _width, _heigth);

            }
        }

        /// <summary>
        /// A second press during an active move is ignored; a press outside the collider rectangle
        /// throws.
        /// </summary>
        private void OnStartPress()
        {
            if (_fingerPath.isMoving)
            {
                return;
            }

            var startMovePoint = pointInCollider;
            if (!startMovePoint.HasValue)
            {
                throw new InvalidOperationException("Click out of field?");
            }

            _fingerPath.StartMove(startMovePoint.Value);
        }


        /// <summary>
        /// The clone is taken before MakeStep advances the path, so the log shows the full path.
        /// Each step is bounds-checked until nextStep is 0, and the game restarts with an error
        /// when the path's end differs from the release cell.
        /// </summary>
        private static void CheckMove(PointsPath path, Point point, int w, int h)
        {
            CheckPointIsValid(point, w, h);

            var pathClone = path.Clone();

            CheckPointIsValid(path.currentPoint, w, h);

            while (path.nextStep != 0)
            {
                path.MakeStep();
                CheckPointIsValid(path.currentPoint, w, h);
            }

            if (point == path.currentPoint)
                return;

            Log.Trace("Actual point: {0}", point);
            Log.Trace("Path end point: {0}", path.currentPoint);
            Log.Trace("Path: {0}", pathClone);

            Main.Game.RestartWithError("Wrong path or last point. Review finger movement mechanics.");
        }

        /// <summary>
        /// Throws for a negative coordinate or one above w or h on its axis.
        /// </summary>
        private static void CheckPointIsValid(Point point, int w, int h)
        {
            if (point.x < 0 || point.y < 0)
            {
                throw new ArgumentOutOfRangeException("point", "Point out of bounds (LZ)");
            }

            if (point.x > w || point.y > h)
            {
                throw new ArgumentOutOfRangeException("point", "Point out of bounds (GWH)");
            }
        }

        [UsedImplicitly]
        private void OnDrag(Vector2 delta)
        {
            if (!_fingerPath.isMoving)
            {
                return;
            }

            var clickedPoint = pointInCollider;
            if (clickedPoint == null)
            {
                return;
            }

            CheckPointIsValid(clickedPoint.Value, _width, _heigth);
            _fingerPath.ContinueMove(clickedPoint.Value);
        }

        [UsedImplicitly]
        void Update()
        {
            _fingerPath.Update();
        }
    }
}
