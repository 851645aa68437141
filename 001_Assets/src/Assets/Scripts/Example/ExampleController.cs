using System.Linq;
using Assets.Plugins;
using Assets.Scripts.Lightning;
using UnityEngine;

namespace Assets.Scripts.Example
{
    public class ExampleController : MonoBehaviour
    {
        private const float GUIWidth = 140f;

        [SerializeField]
        private LightningController _controller;

        [SerializeField]
        private GameObject _targetPrefab;

        private Vector3 _oldObjectPosition;
        private Vector3 _oldMousePosition;

        private Transform _draggableTransform;
        private bool _isDrag;

        private GUIStyle _guiStyle;

        [SerializeField]
        private bool _isGUIEnabled = true;
        
        
        #region Builtin
        
        private void Start()
        {
            
        }

        private void Update()
        {
            UpdateDrag();
        }
        
        #endregion
        
        
        #region Drag

        private void UpdateDrag()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
                {
                    _oldObjectPosition = hitInfo.transform.position;
                    _draggableTransform = hitInfo.transform;
                    _oldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    _isDrag = true;
                }
            }

            if (Input.GetMouseButton(0) && _isDrag)
            {
                _draggableTransform.position = _oldObjectPosition +
                                               (Camera.main.ScreenToWorldPoint(Input.mousePosition) - _oldMousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                _isDrag = false;
            }
        }
        #endregion
        
        

        #region GUI

        private void OnGUI()
        {
            if (!_isGUIEnabled)
            {
                return;
            }

            _guiStyle = new GUIStyle("label") {alignment = TextAnchor.MiddleCenter};

            GUILayout.Box("You can drag elements at scene with mouse");

            TargetButtons();
            BoltsOnTargetControls();
            ColorControls();
            BoltLenghtControls();
            ZigZagLenghtControls();
            SegmentSpreadCoeffControls();
            StrikeCooldownPairControls();
        }
        
        
        #region Builtin setup controls

        private void TargetButtons()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("Targets control", _guiStyle);

            if (GUILayout.Button("Remove target"))
            {
                if (_controller.GetTargets().Any())
                {
                    var target = _controller.GetTargets().Last();
                    Destroy(target.gameObject);
                    _controller.RemoveTarget(target);
                }
            }

            if (GUILayout.Button("Add new target"))
            {
                var newTarget = _controller.transform.InstantiateAsChild(_targetPrefab, "Target",
                    (Vector3)(Random.insideUnitCircle.normalized * 5f));
                _controller.AddTarget(newTarget.transform);
            }

            GUILayout.EndVertical();
        }

        private void BoltsOnTargetControls()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("Bolts on target", _guiStyle);

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Min: {0:d2}", _controller.GetBoltsOnTarget().Min));
            _controller.GetBoltsOnTarget().Min =
                (int)GUILayout.HorizontalSlider(_controller.GetBoltsOnTarget().Min, 0f, 99f, GUILayout.Width(GUIWidth));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Max: {0:d2}", _controller.GetBoltsOnTarget().Max));
            _controller.GetBoltsOnTarget().Max =
                (int)GUILayout.HorizontalSlider(_controller.GetBoltsOnTarget().Max, 0f, 99f, GUILayout.Width(GUIWidth));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        private void ColorControls()
        {
            var color = _controller.GetColor();

            GUILayout.BeginVertical(new GUIStyle("Box"), GUILayout.Height(40));

            GUILayout.Label("Color", _guiStyle);
            GUILayout.Label(string.Format("R:{0:f2} G:{1:f2} B:{2:f2} A:{3:f2}", color.r, color.g, color.b, color.a));

            GUILayout.BeginHorizontal();
            color.r = GUILayout.VerticalSlider(color.r, 1f, 0f, GUILayout.Height(50));
            color.g = GUILayout.VerticalSlider(color.g, 1f, 0f, GUILayout.Height(50));
            color.b = GUILayout.VerticalSlider(color.b, 1f, 0f, GUILayout.Height(50));
            color.a = GUILayout.VerticalSlider(color.a, 1f, 0f, GUILayout.Height(50));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            _controller.SetColor(color);
        }

        private void BoltLenghtControls()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("Step lenght", _guiStyle);

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Value: {0:f2}", _controller.GetBoltStepLenght()));
            _controller.SetBoltStepLenght(GUILayout.HorizontalSlider(_controller.GetBoltStepLenght(), 0f, 2f,
                GUILayout.Width(GUIWidth)));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        private void ZigZagLenghtControls()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("ZigZag value", _guiStyle);

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Value: {0:f2}", _controller.GetZigZagValue()));
            _controller.SetZigZagValue(GUILayout.HorizontalSlider(_controller.GetZigZagValue(), -10f, 10f,
                GUILayout.Width(GUIWidth)));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        private void SegmentSpreadCoeffControls()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("Segment spread coeff", _guiStyle);

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Value: {0:f2}", _controller.GetSegmentSpreadCoeff()));
            _controller.SetSegmentSpreadCoeff(GUILayout.HorizontalSlider(_controller.GetSegmentSpreadCoeff(), -5f, 5f,
                GUILayout.Width(GUIWidth)));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        private void StrikeCooldownPairControls()
        {
            GUILayout.BeginVertical(new GUIStyle("Box"));

            GUILayout.Label("Strike cooldown", _guiStyle);

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Min: {0:f2}", _controller.GetStrikeCooldownPair().Min));
            _controller.GetStrikeCooldownPair().Min = GUILayout.HorizontalSlider(_controller.GetStrikeCooldownPair().Min,
                0f, 2f, GUILayout.Width(GUIWidth));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(string.Format("Max: {0:f2}", _controller.GetStrikeCooldownPair().Max));
            _controller.GetStrikeCooldownPair().Max = GUILayout.HorizontalSlider(_controller.GetStrikeCooldownPair().Max,
                0f, 2f, GUILayout.Width(GUIWidth));
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        #endregion

        #endregion
    }
}
