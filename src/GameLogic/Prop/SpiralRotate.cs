/*
 * Pulls a surround transform into a center transform along a spiral while shrinking it, stepped by
 * an owner calling Update. Each step lowers a progress value from 1 toward 0 by speed times delta
 * time, and the radius and scale follow it. At zero, or if either transform is gone, Stop sets
 * IsCompleted so the owner can drop the object.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace GameLogic.Prop {
    public class SpiralRotate {
        public bool IsCompleted;

        private System.Action onComplete;

        private float _distance;

        private Transform _center;
        private Transform _surround;

        private float _speed = 1f;
        private float _angle = 10f;

        private Vector3 _scale = Vector3.one;

        private float _value = 1;

        private bool isStart;

        private float _delayTime;
        private float _delayCur;

        public SpiralRotate(Whirlpool pool) {
            _pool = pool;
        }

        private Whirlpool _pool;

        public void DoSpiralRotate(Transform center, Transform surround, float angle = 10f, float speed = 1f,
            System.Action action = null, float delay = 0f) {
            IsCompleted = false;
            _value = 1;
            _center = center;
            _surround = surround;
            _angle = angle;
            _speed = speed;
            onComplete = action;
            _scale = surround.localScale;
            _distance = (_center.position - _surround.position).magnitude;
            _delayTime = delay;
            _delayCur = 0;
            isStart = true;
        }

        public void Stop() {
            IsCompleted = true;
            isStart = false;
            _center = null;
            _surround = null;
        }

        public void OnDisable() {
            isStart = false;
        }

        public void Update() {
            if(!isStart) return;
            // Movement waits until the delta times accumulated across Update calls exceed the
            // delay.
            if (_delayTime > _delayCur) {
                _delayCur += Time.deltaTime;
                return;
            }
            if (_surround == null || _center == null) {
                this.Stop();
                return;
            }
            _value -= _speed * Time.deltaTime;
            // The radius shrinks linearly with progress: a start distance of 4 at progress 0.25
            // leaves the surround 1 unit from the center.
            float radiu = Mathf.Lerp(0f, _distance, _value);

            // The current offset direction turns by a fixed angle around world up on every step,
            // so the step rate sets how fast it circles.
            Quaternion q = Quaternion.AngleAxis(_angle, Vector3.up);

            Vector3 direction = Vector3.Normalize(_surround.position - _center.position);

            _surround.position = q * direction * radiu + _center.position;

            // Max clamps the scale at zero when the last step overshoots below zero.
            _surround.localScale = _scale * Mathf.Max(0, _value);

            if (_value <= 0) {
                // Stop runs before the callback, so a callback that starts a new rotation on this
                // object is not undone.
                Stop();
                if (onComplete != null)
                    onComplete();
            }
        }
    }
}
