// Stand-in for Com.LuisPedroFonseca.ProCamera2D (ProCamera2D): a camera that jumps to its targets each LateUpdate, numeric bounds, and a shake that ends after its duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    /// <summary>
    /// Each LateUpdate with targets, moves its transform (keeping z) to the influence-weighted
    /// average of the targets' positions plus offsets, clamped to ProCamera2DNumericBoundaries
    /// when that component is on the same object and enabled. Smoothness is kept but not applied.
    /// </summary>
    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;

        /// <summary>
        /// The Camera component on the same GameObject.
        /// </summary>
        public Camera GameCamera
        {
            get { return GetComponent<Camera>(); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// The duration (blending the influence in) is ignored: the target counts at once.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            CameraTarget target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset
            };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            CameraTargets.Clear();
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }

        private void LateUpdate()
        {
            float x = 0f, y = 0f, weightH = 0f, weightV = 0f;
            foreach (CameraTarget target in CameraTargets)
            {
                if (target.TargetTransform == null)
                {
                    continue;
                }
                Vector3 position = target.TargetTransform.position;
                x += (position.x + target.TargetOffset.x) * target.TargetInfluenceH;
                y += (position.y + target.TargetOffset.y) * target.TargetInfluenceV;
                weightH += target.TargetInfluenceH;
                weightV += target.TargetInfluenceV;
            }
            if (weightH <= 0f && weightV <= 0f)
            {
                return;
            }

            Vector3 current = transform.position;
            x = weightH > 0f ? x / weightH : current.x;
            y = weightV > 0f ? y / weightV : current.y;
            ProCamera2DNumericBoundaries bounds = GetComponent<ProCamera2DNumericBoundaries>();
            if (bounds != null && bounds.enabled && bounds.UseNumericBoundaries)
            {
                x = Mathf.Clamp(x, bounds.LeftBoundary, bounds.RightBoundary);
                y = Mathf.Clamp(y, bounds.BottomBoundary, bounds.TopBoundary);
            }
            transform.position = new Vector3(x, y, current.z);
        }
    }

    /// <summary>
    /// Keeps the camera's centre inside the rectangle (the real package keeps the view's edges).
    /// </summary>
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseNumericBoundaries = true;
        public float TopBoundary;
        public float BottomBoundary;
        public float LeftBoundary;
        public float RightBoundary;
    }

    /// <summary>
    /// A shake moves nothing; it ends after its duration on the frame loop (unscaled time when
    /// ignoreTimeScale) and then raises OnShakeCompleted.
    /// </summary>
    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance { get; private set; }

        public Action OnShakeCompleted;

        private float m_remaining;
        private bool m_ignoreTimeScale;

        /// <summary>
        /// Stand-in only: true from Shake until its duration has passed.
        /// </summary>
        public bool IsShaking { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default(Vector3), float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            IsShaking = true;
            m_remaining = duration;
            m_ignoreTimeScale = ignoreTimeScale;
        }

        private void Update()
        {
            if (!IsShaking)
            {
                return;
            }
            m_remaining -= m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (m_remaining <= 0f)
            {
                IsShaking = false;
                if (OnShakeCompleted != null)
                {
                    OnShakeCompleted();
                }
            }
        }
    }
}
