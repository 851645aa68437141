using System;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.Lightning
{
    public class LightningBullet : MonoBehaviour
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

        #region Fields

        [SerializeField] private GameObject _lightningBoltPrefab;
        [SerializeField] private Material _lightningBoltMaterial;

        [SerializeField] private Vector3 _strikeTarget;

        [SerializeField] private int _maxBoltsCount = 3;
        [SerializeField] private int _boltsCount = 2;

        [SerializeField] private float _selfDestroyTime = 2f;
        
        [SerializeField] private Color _lightningTintColor = new Color(0.5f, 0.75f, 1f);
        [SerializeField] private float _stepLength = 1f;
        [SerializeField] private float _zigZagValue = 3f;
        [SerializeField] private float _segmentSpreadCoeff = 0.65f;

        [SerializeField] private float _rendererUpdateInterval = 0.02f;

        private float _strikeCooldown;
        private float _strikeElapsedTime;
        private float _updateCooldown;
        private float _updateElapsedTime;

        private LightningBolt[] _bolts;
        private Vector3[] _segments;
        private Vector3 _fromposition;

        private int _segmentCount;
        
        #endregion
        

        

        #region Player

        
        private void SetPosition(Vector3 position) 
        {
            _fromposition = position;
        }
        
        private void StartLighting(Vector3 position)
        {
            _strikeTarget = position;

            CreateLightningPool();
            InvokeRepeating("UpdateLineRenderers", 0, _rendererUpdateInterval);
        }

        
        private void UpdateLineRenderers()
        {
            foreach (var bolt in _bolts)
            {
                if (bolt.LineRenderer == null)
                {
                    continue;
                }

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

                if (bolt.Tint.GetVector3().magnitude < bolt.RebuildCoeff / 2f)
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


        /// <summary>
        /// Создает столько молний, сколько требуется в сцене.
        /// </summary>
        private void CreateLightningPool()
        {
            var holder = new GameObject("Lightning bolts");

            _bolts = new LightningBolt[_maxBoltsCount];

            for (var i = 0; i < _maxBoltsCount; ++i)
            {
                var bolt = (GameObject) Instantiate(_lightningBoltPrefab, Vector3.zero, Quaternion.identity);
                var lightningBolt = new LightningBolt
                {
                    BoltTransform = bolt.transform
                };
                lightningBolt.BoltTransform.name = "bolt";
                lightningBolt.BoltTransform.parent = holder.transform;
                lightningBolt.IsRebuild = true;
                lightningBolt.IsActive = true;
                lightningBolt.From = _fromposition;

                lightningBolt.LineRenderer = lightningBolt.BoltTransform.GetComponent<LineRenderer>();
                
                lightningBolt.LineRenderer.enabled = false;
                lightningBolt.LineRenderer.material = _lightningBoltMaterial;
                lightningBolt.To = _strikeTarget;
                lightningBolt.Count = _boltsCount;

                _bolts[i] = lightningBolt;
                
                BuildBolt(lightningBolt);
                Destroy(bolt, _selfDestroyTime);
            }
        }

        
        /// <summary>
        /// Рисует молнию.
        /// </summary>
        /// <param name="bolt"></param>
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

        
        /// <summary>
        /// Расчет точек по пути (зигзаг).
        /// </summary>
        private void GetBoltsPositions(Vector3[] segments, Vector3 from, Vector3 to, float zigzag)
        {
            var distance = segments.Length/2f;
            var step = (to - from)/(segments.Length - 1);
            Vector3 positionOffset;
            var posOffset = new Vector3();
            segments[segments.Length - 1] = to;
            Vector3 shake;
            var r = Quaternion.FromToRotation(Vector3.forward, step);
            for (var i = 0; i < segments.Length; ++i)
            {
                if (i == 0 || i == segments.Length - 1)
                {
                    positionOffset = new Vector3();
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

        #endregion
    }
}
