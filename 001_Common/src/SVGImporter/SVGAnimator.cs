/*
 * Flip-book animator for SVG frames, driven by the float _frameIndex, which is wrapped into the
 * frame range on every LateUpdate and OnEnable. In play mode with an SVGRenderer, Start builds one
 * hidden child renderer per frame, shows only the current one and disables the original renderer.
 * After that, a frame change only toggles two child renderers and copies sorting order and color
 * from the original. Outside play mode the original renderer's vector graphic is swapped instead.
 * An SVGImage on the same object is swapped to the current frame.
 */
using UnityEngine;

namespace SVGImporter
{
    /// <summary>
    /// This component is a simple vector animation. It accept only svg files as frames, other files just ignore.
    /// </summary>
    ///
    [ExecuteInEditMode, AddComponentMenu("Miscellaneous/SVG Animator", 20)]
    public class SVGAnimator : MonoBehaviour
    {
        /// <summary>
        /// Vector animation frames.
        /// </summary>
        public SVGAsset[] _frames;

        /// <summary>
        /// From which frame to start animation (where animation should start).
        /// </summary>
        public float _frameIndex = -1;

        /// <summary>
        /// Needs for play in editor time only.
        /// </summary>
        protected SVGRenderer svgRenderer;
        protected SVGImage svgImage;

        /// <summary>
        /// One child renderer per frame slot, with null entries where the frame asset is null.
        /// </summary>
        private SVGRenderer[] _childRenderers;
        /// <summary>
        /// Index of the child currently shown; it is -1 until the children are built.
        /// </summary>
        private int _lastIndex = -1;
        /// <summary>
        /// Set once the children exist. Until then, play-mode updates leave the renderers alone.
        /// </summary>
        private bool _isBuilded = false;

        // Initialization.
        protected virtual void Awake()
        {
            // Either component may be missing, and UpdateMesh checks each one separately.
            svgRenderer = GetComponent<SVGRenderer>();
            svgImage = GetComponent<SVGImage>();
        }

        void Start()
        {
            if (Application.isPlaying && svgRenderer && _frames.Length > 0)
            {
                BuildChildObjects();
            }
        }

        private void BuildChildObjects()
        {
            // Sized to the full frame array so that child indices match frame indices even when
            // some frames are skipped.
            _childRenderers = new SVGRenderer[_frames.Length];
            //Create all frames objects.
            int start = 0;
            for (int i = 0; i < _frames.Length; i++)
            {
                // A null frame leaves a null slot, and UpdateMesh checks slots before it toggles
                // them.
                if (_frames[i] == null)
                    continue;

                GameObject frame = new GameObject(_frames[i].name);
                // Parented without keeping world position, so the child sits at the animator's
                // local origin.
                frame.transform.SetParent(transform, false);
                var svg = frame.AddComponent<SVGRenderer>();
                svg.vectorGraphics = _frames[i];
                svg.sortingOrder = svgRenderer.sortingOrder;
                svg.sortingLayerName = svgRenderer.sortingLayerName;
                // Every child starts hidden; only the start frame is enabled afterwards.
                svg.enabled = false;
                _childRenderers[i] = svg;
                // When the child has a MeshRenderer, its shadows, light probes and reflection
                // probes are turned off.
                var mr = _childRenderers[i].GetComponent<MeshRenderer>();
                if (mr)
                {
                    mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    mr.receiveShadows = false;
                    mr.useLightProbes = false;
                    mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                }

                // The start frame is the one that matches the original renderer's current graphic,
                // or frame 0 if none matches. With duplicate frames, the last match wins.
                if (_frames[i] == svgRenderer.vectorGraphics)
                    start = i;
            }
            //Start animation from start frame index.
            _childRenderers[start].enabled = true;
            _childRenderers[start].sortingOrder = svgRenderer.sortingOrder;
            _lastIndex = start;
            //Disable original renderer (don't destroy because of original texture).
            svgRenderer.enabled = false;
            _isBuilded = true;
            // Syncs straight away to _frameIndex, which may differ from the start frame.
            UpdateMesh();
        }

        // Update animation index every time when turning the component on
        // This prevents the image from blinking
        protected virtual void OnEnable()
        {
            UpdateMesh();
        }

        /// <summary>
        /// Maps _frameIndex to a frame and applies it to whichever targets exist.
        /// </summary>
        protected virtual void UpdateMesh()
        {
            if (_frames == null || _frames.Length == 0)
                return;

            // Mathf.Repeat wraps into [0, length) before truncation. With 4 frames, the default -1
            // gives 3 and 5.7 gives 1.
            int index = (int)Mathf.Repeat(_frameIndex, _frames.Length);
            if (svgRenderer != null)
            {
                if (Application.isPlaying)
                {
                    // In play mode nothing changes on the renderer before Start has built the
                    // children.
                    if (_isBuilded)
                    {
                        if (_childRenderers.Length > 0)
                        {
                            // Both values are integers, so this is a plain inequality test.
                            if (!Mathf.Approximately(index, _lastIndex))
                            {
                                // The switch happens only when the target slot exists, so the
                                // current frame stays visible over a null frame.
                                if (_childRenderers[index])
                                {
                                    if (_childRenderers[_lastIndex])
                                        _childRenderers[_lastIndex].enabled = false;
                                    if (_childRenderers[index])
                                        _childRenderers[index].enabled = true;
                                }
                                _lastIndex = index;
                            }
                            if (_childRenderers[index])
                            {
                                // Sorting order and color are copied from the disabled original
                                // every update, so changing them on the original still affects the
                                // animation.
                                _childRenderers[index].sortingOrder = svgRenderer.sortingOrder;
                                _childRenderers[index].color = svgRenderer.color;
                            }
                        }
                    }
                }
                else
                {
                    // Outside play mode, the original renderer shows the frame directly, and only
                    // a changed asset is assigned.
                    if (svgRenderer.vectorGraphics != _frames[index])
                    {
                        svgRenderer.vectorGraphics = _frames[index];
                    }
                }
            }

            if (svgImage != null)
            {
                // The UI image is swapped both in and out of play mode, whether or not an
                // SVGRenderer exists.
                if (svgImage.vectorGraphics != _frames[index])
                {
                    svgImage.vectorGraphics = _frames[index];
                }
            }
        }

        // Update vector graphics.
        void LateUpdate()
        {
            // Runs after Update and animation evaluation, so a _frameIndex changed this frame
            // shows at once.
            UpdateMesh();
        }
    }
}
