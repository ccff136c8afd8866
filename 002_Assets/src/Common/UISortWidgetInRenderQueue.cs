/*
 * Keeps a set of renderers sorted together with a UI widget. Each LateUpdate it reads the widget's
 * draw call and copies its sorting order to every non-null renderer. It also sets each of their
 * materials' render queue to the draw call's queue, shifted by _renderQueueChangeBy according to
 * _drawingOptions. The last applied order and queue are cached, so renderers are touched only when
 * a value changes. Start, OnEnable and SetWidget reset that cache to -1 so the next frame
 * reapplies both values. While the widget has no draw call yet, the frame is skipped with a
 * warning.
 */
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using UnityEngine;

namespace UI
{
    public class UISortWidgetInRenderQueue : MonoBehaviour
    {
        [SerializeField]
        protected WidgetDrawingOtions _drawingOptions;

        [SerializeField]
        protected int _renderQueueChangeBy  = 1;

        [SerializeField]
        protected Renderer[] _renderers;

        [SerializeField]
        protected UIWidget _widget;

        /// <summary>
        /// Last applied values; -1 marks "not applied yet" after a reset.
        /// </summary>
        private int _lastOrderInLayer;
        private int _lastRenderQueue;

        [CanBeNull]
        private static UIDrawCall GetUIDrawCall([NotNull] UIWidget widget)
        {
            if (widget == null)
            {
                throw new ArgumentNullException("widget");
            }
            return widget.drawCall == null ? null : widget.drawCall;
        }

        [UsedImplicitly]
        private void Start()
        {
            ResetCurrentState();
        }

        public void OnEnable()
        {
            ResetCurrentState();
        }

        private void ResetCurrentState()
        {
            _lastOrderInLayer = -1;
            _lastRenderQueue = -1;
        }

        [UsedImplicitly]
        private void LateUpdate()
        {
            if (_widget == null)
            {
                // A missing widget is treated as a setup error and throws on every frame until one
                // is set.
                throw new InvalidOperationException("No widget");
            }

            var uiDrawCall = GetUIDrawCall(_widget);
            if (uiDrawCall == null)
            {
                //This frequently happens when we toggle card view, as new view for card is instantly spawned, but atlas for new view takes some time to load. (also, caching atlases solves this issue)
                Log.WarningWitoutStack("[UISortWidgetInRenderQueue] Draw call not set for widget: {0}", _widget.gameObject.name);

                return;
            }

            SetNewOrderInLayer(uiDrawCall.sortingOrder);
            SetNewRenderQueue(CalcNewRendererQueue(uiDrawCall.renderQueue));
        }

        /// <summary>
        /// Example: draw-call queue 3000 with a change of 1 gives 2999 for DrawWidgetAboveRenderers
        /// (renderers drawn before the widget) and 3001 for DrawWidgetBelowRenderers.
        /// </summary>
        private int CalcNewRendererQueue(int newRendererQueue)
        {
            switch (_drawingOptions)
            {
                case WidgetDrawingOtions.None:
                    break;
                case WidgetDrawingOtions.DrawWidgetAboveRenderers:
                    newRendererQueue -= _renderQueueChangeBy;
                    break;
                case WidgetDrawingOtions.DrawWidgetBelowRenderers:
                    newRendererQueue += _renderQueueChangeBy;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return newRendererQueue;
        }

        private void SetNewOrderInLayer(int newOrderInLayer)
        {
            if (newOrderInLayer == _lastOrderInLayer)
            {
                return;
            }

            foreach (var renderer in _renderers.Where(r => r != null))
            {
                renderer.sortingOrder = newOrderInLayer;
            }

            _lastOrderInLayer = newOrderInLayer;
        }

        private void SetNewRenderQueue(int newRendererQueue)
        {
            if (newRendererQueue == _lastRenderQueue)
            {
                return;
            }

            // Reading Renderer.materials gives this renderer's own material instances, so the
            // queue change applies per renderer rather than to shared material assets.
            foreach (var material in _renderers.Where(r => r != null).SelectMany(r => r.materials, (r, m) => m))
            {
                material.renderQueue = newRendererQueue;
            }

            _lastRenderQueue = newRendererQueue;
        }

        public enum WidgetDrawingOtions
        {
            None = 0,
            DrawWidgetAboveRenderers,
            DrawWidgetBelowRenderers
        }

        /// <summary>
        /// Swapping the widget clears the cache, so the new widget's values are pushed on the next
        /// LateUpdate.
        /// </summary>
        public void SetWidget(UIWidget w)
        {
            _widget = w;
            ResetCurrentState();
        }
    }
}
