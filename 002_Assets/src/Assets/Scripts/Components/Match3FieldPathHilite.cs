/*
 * Highlights a path on a match-3 field with two effects: floor markers that switch on one after
 * another, and a cursor object that travels the path over and over. Setup records the path, takes
 * one hidden marker per distinct point from a prefab pool, and adds a hidden cursor under the
 * field; ShowEffect then starts one coroutine for each effect. Markers hidden by point stay off
 * until ShowEffect or HideEffect empties that set. ClearEffect stops both effects, returns markers
 * to the pool and destroys the cursor, so Setup must run again before the next ShowEffect.
 * Subclasses supply the field through GetField.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace M3.Components
{
    public abstract class Match3FieldPathHilite : MonoBehaviour
    {
        /// <summary>
        /// Seconds the cursor takes for one run of the path, and also the span over which the floor
        /// markers are switched on.
        /// </summary>
        [SerializeField]
        protected float _duration = 2;

        [SerializeField]
        protected Match3FieldPathHiliteFloor _floorHilitePrefab;

        [SerializeField]
        protected GameObject _moveHilitePrefab;

        [SerializeField]
        protected float _cursorWaitBeforeMove = 0.2f;

        [SerializeField]
        protected float _cursorWaitAfterMove = 0.2f;

        [NotNull]
        protected abstract Match3Field GetField();

        /// <summary>
        /// Keyed by distinct path points, because Dictionary.Add throws on a repeated key.
        /// </summary>
        private readonly Dictionary<Point, Element> _elements = new Dictionary<Point, Element>();
        /// <summary>
        /// Keeps path order and repeated points, so the cursor revisits a point the path crosses
        /// twice.
        /// </summary>
        private readonly List<Point> _wayPoints = new List<Point>();

        private readonly Dictionary<Point, Match3FieldPathHiliteFloor> _floor =
            new Dictionary<Point, Match3FieldPathHiliteFloor>();

        /// <summary>
        /// Points whose markers HideFlooreffect turned off; EnableFloor skips them so they stay
        /// off.
        /// </summary>
        private readonly HashSet<Point> _hidedFloorEffects = new HashSet<Point>();
        private Transform _cursorMovement;
        private PrefabPool<Match3FieldPathHiliteFloor> _pool;
        private Coroutine _cursorMovementCo;
        private Coroutine _floorCo;

        /// <summary>
        /// Each entry gets an equal slice of the time, e.g. 2 s over 4 markers shows one every 0.5
        /// s, in dictionary order. The wait also runs for skipped or null entries, so the timing
        /// stays even.
        /// </summary>
        public IEnumerator EnableFloor(Dictionary<Point, Match3FieldPathHiliteFloor> floor, float overallDuration)
        {
            var stepDutarion = overallDuration/floor.Count;
            foreach (var hiliteFloor in floor)
            {
                if (hiliteFloor.Value != null && !_hidedFloorEffects.Contains(hiliteFloor.Key))
                {
                    hiliteFloor.Value.gameObject.SetActive(true);
                }
                yield return new WaitForSeconds(stepDutarion);
            }
        }

        /// <summary>
        /// The first point is a jump, not a tween, so the N-1 remaining segments share the
        /// duration. E.g. 5 points over 2 s gives four 0.5 s moves: startEase on the first, endEase
        /// on the last and linear between. With two points the single move gets endEase, because
        /// that test comes first.
        /// </summary>
        public static IEnumerator TweenByWayPoints(Func<Transform> whatToTween, ICollection<Vector3> wayPoints, Ease startEase, Ease endEase,
            float overallDuration)
        {
            var transform = whatToTween();
            var points = new Queue<Vector3>(wayPoints);

            transform.position = points.Dequeue();
            var stepDutarion = overallDuration/points.Count;

            while (points.Count != 0)
            {
                var ease = points.Count == 1
                    ? endEase
                    : points.Count == wayPoints.Count - 1 ? startEase : Ease.Linear;

                yield return
                    transform.DOMove(points.Dequeue(), stepDutarion).SetEase(ease).WaitForCompletion();
            }
        }

        /// <summary>
        /// Works like TweenByWayPoints, but maps each waypoint to a position only when it is
        /// dequeued, so a moving target is followed.
        /// </summary>
        public static IEnumerator TweenByWayPointsExtraControl<TWayPoint>(Func<Transform> whatToTween, ICollection<TWayPoint> wayPoints,
            Func<TWayPoint, Vector3> wayPointToPos, Ease startEase, Ease endEase,
            float overallDuration)
        {
            var transform = whatToTween();
            var points = new Queue<TWayPoint>(wayPoints);

            transform.position = wayPointToPos(points.Dequeue());
            var stepDutarion = overallDuration/points.Count;

            while (points.Count != 0)
            {
                var ease = points.Count == 1
                            ? endEase
                            : points.Count == wayPoints.Count - 1 ? startEase : Ease.Linear;

                var tween = transform.DOMove(wayPointToPos(points.Dequeue()), stepDutarion).SetEase(ease);
                yield return
                    tween.WaitForCompletion();

                // Deactivating the object between segments, as the hide methods do, ends the run
                // here.
                if(!transform.gameObject.activeSelf) yield break;
            }
        }

        /// <summary>
        /// Must run once per path before ShowEffect. A second call without ClearEffect throws on
        /// duplicate dictionary keys and adds another cursor.
        /// </summary>
        public void Setup(PointsPath path)
        {
            var field = GetField();
            path.AllPoints().Distinct().ForEach(p => _elements.Add(p, field.GetElement(p)));
            path.AllPoints().ForEach(p => _wayPoints.Add(p));
            // Creates one floor marker for each distinct point, all starting inactive.
            _elements.ForEach(e => _floor.Add(e.Key, CreateFloorForElement(e.Value, field)));

            _cursorMovement = GameObjectUtils.AddChildSimple<Transform>(field.transform, _moveHilitePrefab.transform);
            _cursorMovement.gameObject.SetActive(false);

            _hidedFloorEffects.Clear();
        }

        /// <summary>
        /// Starts each coroutine only if its handle is null, so repeated calls don't restart them.
        /// A finished floor run keeps its handle until HideEffect clears it, so it is not replayed.
        /// Each call also re-shows markers hidden by point.
        /// </summary>
        public void ShowEffect()
        {
            if (_cursorMovementCo == null)
            {
                _cursorMovementCo = StartCoroutine(CursorMovement(_duration));
            }
            if (_floorCo == null)
            {
                _floorCo = StartCoroutine(EnableFloor(_floor, _duration));
            }

            _floor.Where(e => _hidedFloorEffects.Contains(e.Key))
                .Where(x => x.Value != null)
                .ForEach(x => x.Value.gameObject.SetActive(true));
            _hidedFloorEffects.Clear();
        }

        /// <summary>
        /// Marks the point so the running EnableFloor won't switch its marker back on, and hides
        /// the marker if one exists.
        /// </summary>
        public void HideFlooreffect(Point point)
        {
            _hidedFloorEffects.Add(point);
            var meh = _floor.GetValue(point);
            if (meh != null)
            {
                meh.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Stops only the cursor: its loop, its tweens and its particles. Floor markers are left as
        /// they are.
        /// </summary>
        public void HideCursorEffect()
        {
            if (_cursorMovementCo != null)
            {
                StopCoroutine(_cursorMovementCo);
                _cursorMovementCo = null;
            }
            _cursorMovement.DOKill(false);
            _cursorMovement.GetComponentsInChildren<ParticleSystem>().ForEach(DisableEmission);
            _cursorMovement.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clearing the system and pre-simulating 0.1 s, children included, makes particles appear
        /// already flowing rather than starting empty.
        /// </summary>
        private static void EnableEmission(ParticleSystem p)
        {
            var emission = p.emission;
            emission.enabled = true;
            var renderer = p.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = true;
            }
            p.Clear();
            p.Simulate(0.1f, true, true);
            p.Play(true);
        }

        private static void DisableEmission(ParticleSystem p)
        {
            var emission = p.emission;
            emission.enabled = false;
            var renderer = p.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = false;
            }
            p.Stop(true);
        }

        /// <summary>
        /// StopAllCoroutines also ends the cursor loop, so its handle is nulled too and ShowEffect
        /// can start both effects again.
        /// </summary>
        public void HideEffect()
        {
            if (_floorCo != null)
            {
                StopCoroutine(_floorCo);
                _floorCo = null;
            }
            _floor.Values.Where(x => x != null).ForEach(x => x.gameObject.SetActive(false));
            _cursorMovement.gameObject.SetActive(false);
            _cursorMovement.GetComponentsInChildren<ParticleSystem>().ForEach(DisableEmission);
            _hidedFloorEffects.Clear();
            StopAllCoroutines();
            _cursorMovementCo = null;
        }

        /// <summary>
        /// Loops forever: put the cursor on the first waypoint, then in separate frames turn on the
        /// particles and show it, pause, run the path, pause, stop the particles and hide it. It
        /// holds the same list instance as _wayPoints, not a copy.
        /// </summary>
        private IEnumerator CursorMovement(float duration)
        {
            var wayPoints = _wayPoints;
            yield return new WaitForEndOfFrame();

            while (true)
            {
                _cursorMovement.transform.position = GetElementCoord(wayPoints[0]);
                yield return new WaitForEndOfFrame();
                _cursorMovement.GetComponentsInChildren<ParticleSystem>().ForEach(EnableEmission);

                _cursorMovement.gameObject.SetActive(true);
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(_cursorWaitBeforeMove);
                // A hide during the pause ends the loop instead of running the path.
                if(!_cursorMovement.gameObject.activeSelf) yield break;
                // Kills any leftover tween on the cursor before a new run moves it.
                _cursorMovement.DOKill(false);
                yield return TweenByWayPointsExtraControl(() => _cursorMovement, wayPoints,
                    GetElementCoord,
                    Ease.InBack, Ease.OutBack, duration);

                if (!_cursorMovement.gameObject.activeSelf) yield break;

                yield return new WaitForSeconds(_cursorWaitAfterMove);
                _cursorMovement.GetComponentsInChildren<ParticleSystem>().ForEach(DisableEmission);
                yield return new WaitForEndOfFrame();
                _cursorMovement.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the element's current world position. It throws when no element occupies the point,
        /// which also stops the cursor coroutine.
        /// </summary>
        protected Vector3 GetElementCoord(Point pos)
        {
            var field = GetField();
            var point = field.GetElement(pos);
            if (point == null)
            {
                throw new System.ArgumentOutOfRangeException("pos");
            }
            return point.transform.position;
        }

        /// <summary>
        /// Creates the pool lazily on the first marker.
        /// </summary>
        private Match3FieldPathHiliteFloor CreateFloorForElement(Element element, Match3Field field)
        {
            if (_pool == null)
            {
                _pool = new PrefabPool<Match3FieldPathHiliteFloor>(_floorHilitePrefab);
            }
            var instance = _pool.GetObject();
            instance.AttachToElement(element, field);
            instance.gameObject.SetActive(false);
            return instance;
        }

        /// <summary>
        /// Expects a prior Setup, since it destroys the cursor Setup created.
        /// </summary>
        public void ClearEffect()
        {
            HideEffect();
            _floor.ForEach(f => _pool.ReturnObject(f.Value));
            _floor.Clear();
            _wayPoints.Clear();
            _elements.Clear();
            Destroy(_cursorMovement.gameObject);
            _cursorMovement = null;
        }
    }
}
