using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Lightning.data;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Lightning
{
    public class LightningController : MonoBehaviour
    {
        private class LightningBolt
        {
            public Transform BoltTransform;
            public Vector3 From;
            public Vector3 To;
            public int Count;
            public LineRenderer LineRenderer;
            public Vector2 Width;
            public Color Tint;
            public float RebuildCoeff;
            public bool IsRebuild;
            public bool IsActive;
        }

        [SerializeField] private GameObject _lightningBoltPrefab;
        [SerializeField] private Material _lightningBoltMaterial;

        [SerializeField] private Transform _from;
        [SerializeField] private List<Transform> _strikeTargets = new List<Transform>();

        [SerializeField] private int _maxBoltsCount = 32;
        
        [SerializeField] private MinMaxPairInt _boltsOnTargetPair = new MinMaxPairInt {Min = 1, Max = 1};

        [SerializeField] private Color _lightningTintColor = new Color(0.5f, 0.75f, 1f);
        [SerializeField] private float _stepLength = 1f;
        [SerializeField] private float _zigZagValue = 3f;
        [SerializeField] private float _segmentSpreadCoeff = 0.65f;

        [SerializeField]
        private MinMaxPairFloat _strikeCooldownPair = new MinMaxPairFloat {Max = 0.5f};

        [SerializeField] private float _rendererUpdateInterval = 0.02f;

        private float _strikeCooldown;
        private float _strikeElapsedTime;
        private float _updateCooldown;
        private float _updateElapsedTime;

        private LightningBolt[] _bolts;
        private Vector3[] _segments;
        private int _segmentCount;


        #region Builtin

        private void Awake()
        {
            RefreshStrikeCooldown();
        }
        private void Start()
        {
            if (_from == null)
            {
                LogEvent("From target is not assigned");
                return;
            }
            if (_lightningBoltPrefab == null)
            {
                LogEvent("Lightning bolt prefab is not assigned");
                return;
            }
            if (_lightningBoltMaterial == null)
            {
                LogEvent("Lightning bolt material is not assigned");
                return;
            }

            CreateLightningPool();
            InvokeRepeating("UpdateLineRenderers", 0, _rendererUpdateInterval);
        }

        private void Update()
        {
            if (_from == null)
            {
                return;
            }
            if (_lightningBoltPrefab == null)
            {
                return;
            }
            if (_lightningBoltMaterial == null)
            {
                return;
            }
            UpdateLightningStrikes();
        }
        #endregion

        private void UpdateLightningStrikes()
        {
            _strikeElapsedTime += Time.deltaTime;
            if (_strikeElapsedTime >= _strikeCooldown)
            {
                RefreshStrikeCooldown();
                foreach (var target in _strikeTargets)
                {
                    if (target != null)
                    {
                        InitBolt(_from.position, target.position,
                            UnityEngine.Random.Range(_boltsOnTargetPair.Min, _boltsOnTargetPair.Max));
                    }
                }
            }
        }

        private void UpdateLineRenderers()
        {
            foreach (var bolt in _bolts)
            {
                if (bolt.IsRebuild)
                {
                    BuildBolt(bolt);
                }

                if (!bolt.IsActive)
                {
                    continue;
                }
                
                bolt.Tint = Color.Lerp(bolt.Tint, Color.black.WithA(_lightningTintColor.a), 6 * Time.deltaTime);
                bolt.LineRenderer.material.SetColor("_TintColor", bolt.Tint);

                if (bolt.Tint.GetVector3().magnitude < bolt.RebuildCoeff/2f)
                {
                    if (bolt.Count > 0)
                    {
                        bolt.IsRebuild = true;
                    }
                    bolt.IsActive = false;
                    bolt.LineRenderer.enabled = false;
                }
            }
        }


        private void CreateLightningPool()
        {
            var holder = new GameObject("Lightning bolts pool " + name);

            _bolts = new LightningBolt[_maxBoltsCount];

            for (var i = 0; i < _maxBoltsCount; ++i)
            {
                var bolt = (GameObject) Instantiate(_lightningBoltPrefab, Vector3.zero, Quaternion.identity);
                var lightningBolt = new LightningBolt
                {
                    BoltTransform = bolt.transform
                };
                lightningBolt.BoltTransform.name = "bolt_" + i + "_" + name;
                lightningBolt.BoltTransform.parent = holder.transform;
                lightningBolt.IsRebuild = false;
                lightningBolt.IsActive = false;

                lightningBolt.LineRenderer = lightningBolt.BoltTransform.GetComponent<LineRenderer>();
                if (lightningBolt.LineRenderer == null)
                {
                    break;
                }
                lightningBolt.LineRenderer.enabled = false;

                if (_lightningBoltMaterial == null)
                {
                    break;
                }
                lightningBolt.LineRenderer.material = _lightningBoltMaterial;

                _bolts[i] = lightningBolt;
            }
        }

        private void InitBolt(Vector3 vFrom, Vector3 vTo, int count)
        {
            foreach (var bolt in _bolts)
            {
                if (!bolt.IsActive)
                {
                    bolt.From = vFrom;
                    bolt.To = vTo;
                    bolt.Count = count;
                    bolt.IsActive = true;
                    bolt.IsRebuild = true;
                    break;
                }
            }
        }


        private void BuildBolt(LightningBolt bolt)
        {
            bolt.IsRebuild = false;
            bolt.Count -= 1;
            bolt.RebuildCoeff = UnityEngine.Random.value;
            bolt.LineRenderer.material.mainTextureOffset = new Vector2(UnityEngine.Random.value, 0);
            _segmentCount = (int) Mathf.Clamp(Vector3.Distance(bolt.From, bolt.To)/_stepLength + 1, 3, 32);
            bolt.LineRenderer.material.mainTextureScale = new Vector2(_segmentCount*0.25f, 1);
            _segments = new Vector3[_segmentCount];
            GetBoltsPositions(_segments, bolt.From, bolt.To, _zigZagValue);
            bolt.LineRenderer.SetVertexCount(_segments.Length);
            
            for (var j = 0; j < _segments.Length; ++j)
            {
                bolt.LineRenderer.SetPosition(j, _segments[j]);
            }
            bolt.Tint = _lightningTintColor;
            bolt.IsActive = true;
            bolt.LineRenderer.enabled = true;
        }

        private void GetBoltsPositions(Vector3[] segments, Vector3 from, Vector3 to, float zigzag)
        {
            var distance = segments.Length/2f;
            var step = (to - from)/(segments.Length - 1);
            Vector3 positionOffset;
            var posOffset = Vector3.zero;
            segments[segments.Length - 1] = to;
            Vector3 shake;
            var r = Quaternion.FromToRotation(Vector3.forward, step);
            for (var i = 0; i < segments.Length; ++i)
            {
                if (i == 0 || i == segments.Length - 1)
                {
                    positionOffset = Vector3.zero;
                }
                else
                {
                    var zigzagIntensity = (distance - Mathf.Abs(distance - i))/distance;
                    shake = UnityEngine.Random.insideUnitCircle*0.1f*Mathf.Min((to - from).magnitude, zigzag);
                    posOffset = posOffset.normalized*zigzagIntensity*_segmentSpreadCoeff;
                    shake += posOffset;
                    posOffset = shake;
                    positionOffset = r*shake;
                }
                segments[i] = from + step*i + positionOffset;
            }
        }

        private void RefreshStrikeCooldown()
        {
            _strikeElapsedTime = 0f;

            _strikeCooldown = UnityEngine.Random.Range(_strikeCooldownPair.Min,
                _strikeCooldownPair.Max);
        }
        
        
        #region API

        public void AddTarget(Transform targetTransform)
        {
            _strikeTargets.Add(targetTransform);
        }

        public void RemoveTarget(int id)
        {
            if (id < _strikeTargets.Count)
            {
                _strikeTargets.RemoveAt(id);   
            }
        }
        public void RemoveTarget(Transform targetTransform)
        {
            if (_strikeTargets.Any())
            {
                _strikeTargets.Remove(targetTransform);
            }
        }
        
        public List<Transform> GetTargets()
        {
            return _strikeTargets;
        }

        public void SetBoltsOnTarget(int min, int max)
        {
            _boltsOnTargetPair.Min = min;
            _boltsOnTargetPair.Max = max;
        }

        public MinMaxPairInt GetBoltsOnTarget()
        {
            return _boltsOnTargetPair;
        }

        public Color GetColor()
        {
            return _lightningTintColor;
        }

        public void SetColor(Color color)
        {
            _lightningTintColor = color;
        }

        public float GetBoltStepLenght()
        {
            return _stepLength;
        }

        public void SetBoltStepLenght(float newLenght)
        {
            _stepLength = newLenght;
        }

        public float GetZigZagValue()
        {
            return _zigZagValue;
        }

        public void SetZigZagValue(float newValue)
        {
            _zigZagValue = newValue;
        }

        public float GetSegmentSpreadCoeff()
        {
            return _segmentSpreadCoeff;
        }

        public void SetSegmentSpreadCoeff(float newValue)
        {
            _segmentSpreadCoeff = newValue;
        }

        public void SetStrikeCooldownPair(float min, float max)
        {
            _strikeCooldownPair.Min = min;
            _strikeCooldownPair.Max = max;
        }

        public MinMaxPairFloat GetStrikeCooldownPair()
        {
            return _strikeCooldownPair;
        }
        #endregion
        
        
        #region Logs

        private static void LogEvent(string message)
        {
        }

        #endregion
    }
}
