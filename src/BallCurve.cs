/*
 * Draws a predicted golf-ball arc from a start point to a target. It steps a spin-free projectile
 * simulation and writes the sampled points into line renderers. Awake picks a mode by device
 * class: either a single renderer holding every vertex, or up to fifteen two-point renderers, one
 * per segment, with a coarser time step. SetupCurve re-simulates only when the target changes,
 * then colors and renders the curve. RenderCurve ends the line where the falling ball drops below
 * a plane raised above the target, and it sizes texture tiling and width from segment length.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallCurve : MonoBehaviour {
    public float TrajectoryDeltaTime = 0.5f;
    public Color PowerColor;
    public int VertexCountMin = 5;
    public float InitialLineWidth = 0.06f;
    public float DynamicLineWidthMultiplier = 0.0007f;
    private float _airTime;
    private bool _useOptimalTarget;

    /// <summary>
    /// Caps both the renderer count and the vertex count in segmented mode.
    /// </summary>
    private const int MaxVertexCount = 15;

    private GolfProjectile _trajectory = new GolfProjectile();

    private Vector3 _targetPos = Vector3.zero;
    private Vector3 _targetAboveGroundPos = Vector3.zero;

    private List<LineRenderer> _lineRenderer;
    private List<Material> _material;
    public GameObject _lineRendererObjectPrefab;


    void Awake() {
        _trajectory.EnableAllSpins(false);
        _lineRenderer = new List<LineRenderer>();
        _material = new List<Material>();

        int maxLineRendererCount = 0;

        // Low-end and blob-shadow devices use segmented mode; with the defaults, the step 0.5
        // becomes 2.75, VertexCountMin 5 becomes 1 through integer division, and the width
        // multiplier becomes 0.000175.
        if (ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsLowEndDevice() ||
            ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsMidLevelBlobShadowDevice()) {
            _useOptimalTarget = true;
            maxLineRendererCount = MaxVertexCount;
            TrajectoryDeltaTime *= 5.5f;
            VertexCountMin /= 4;
            DynamicLineWidthMultiplier /= 4;
        } else {
            maxLineRendererCount = 1;
        }

        for (int i = 0; i < maxLineRendererCount; i++) {
            var o = Instantiate(_lineRendererObjectPrefab, Vector3.zero,
                Quaternion.identity) as GameObject;
            var lR = o.GetComponent<LineRenderer>();
            lR.gameObject.transform.parent = gameObject.transform;
            lR.gameObject.transform.localScale = Vector3.one;
            // Each segmented renderer holds two points and stays hidden until RenderCurve enables
            // it.
            if (_useOptimalTarget) {
                lR.SetVertexCount(2);
                lR.enabled = false;
            }

            lR.gameObject.SetActive(true);
            _material.Add(lR.material);
            _lineRenderer.Add(lR);
            // Repeat wrapping lets mainTextureScale tile the texture along the line.
            _material[i].mainTexture.wrapMode = TextureWrapMode.Repeat;
        }
    }

    void OnDestroy() {
        _lineRenderer = null;
        for (int i = 0; i < _material.Count; i++) {
            _material[i] = null;
        }
        _material = null;
    }

    public void AdjustCurveSetting(float factor) {
        TrajectoryDeltaTime *= factor;
        // Factor is truncated to int before dividing, so 2.5 divides by 2 and a factor below 1
        // becomes a divisor of 0.
        VertexCountMin = VertexCountMin / (int)factor;
    }

    public bool SetupCurve(Vector3 initialPos, Vector3 targetPos, float height, Club club, float distance) {
        // A repeated target returns false without redrawing; because _targetPos starts at zero, a
        // first target of Vector3.zero also draws nothing.
        if (_targetPos != targetPos) {
            _airTime = club.GetNoSpinAirTime(distance);
            _targetPos = targetPos;
            _targetAboveGroundPos = new Vector3(targetPos.x, targetPos.y + height, targetPos.z);
            _trajectory.RetrieveGameInfo(Ball.Instance);
            _trajectory.SetGolfClub(club);

            _trajectory.InitGolf(initialPos, targetPos, club.GetNoSpinSpeedByHeight(distance, height), Time.time,
                Vector3.zero, 0f, 0f);
            SetCurveColor();
            RenderCurve();
            return true;
        }
        return false;
    }

    void SetCurveColor() {
        var color = ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.PowerShot)
            ? PowerColor
            : Color.white;
        for (int i = 0; i < _lineRenderer.Count; i++) {
            _lineRenderer[i].SetColors(color, color);
        }
    }

    void RenderCurve() {
        float curveDistance = 0;
        float dt = 0;
        int vertexCount = 0;
        // Example: air time 3, step 0.5, minimum 5 gives 3 ≥ 2.5, so ceil(6) = 6 vertices at dt
        // 0.5; air time 2 gives 5 vertices at dt 0.4.
        if (_airTime >= TrajectoryDeltaTime * VertexCountMin) {
            vertexCount = Mathf.CeilToInt(_airTime / TrajectoryDeltaTime);
            dt = TrajectoryDeltaTime;
            if (_useOptimalTarget && vertexCount > MaxVertexCount) {
                vertexCount = MaxVertexCount;
            }
        } else {
            vertexCount = VertexCountMin;
            dt = _airTime / VertexCountMin;
        }

        if (!_useOptimalTarget) {
            _lineRenderer[0].SetVertexCount(vertexCount);
        }

        int vertexIndex = 0;
        bool cutOff = false;
        var prevCurvePoint = _trajectory.InitialPosition;

        // In segmented mode this sets the start of renderer 0.
        _lineRenderer[0].SetPosition(vertexIndex, prevCurvePoint);
        vertexIndex = 1;

        while (vertexIndex < vertexCount) {
            _trajectory.UpdateLocationAndVelocity(dt);
            Vector3 curPoint = _trajectory.Position;
            // The cut applies only after the apex, so the rising part below the target height is
            // kept.
            if (_trajectory.ApexReached && curPoint.y < _targetAboveGroundPos.y) {
                vertexCount = vertexIndex;
                Vector3 n;

                // Intersects the step back toward the previous point with the horizontal plane
                // through the raised target; if that fails, the current point is used.
                var direction = (prevCurvePoint - curPoint).normalized;
                var intersectResult = VectorExtension.LinePlaneIntersection(out n, prevCurvePoint, direction,
                    Vector3.up, _targetAboveGroundPos);
                if (!intersectResult) {
                    n = curPoint;
                }
                if (!_useOptimalTarget) {
                    _lineRenderer[0].SetPosition(vertexIndex - 1, n);
                    // Shrinking the count makes the crossing point the final vertex.
                    _lineRenderer[0].SetVertexCount(vertexCount);
                } else {
                    _lineRenderer[vertexIndex - 1].SetPosition(1, n);

                }
                cutOff = true;

                break;
            } else {
                if (_useOptimalTarget) {
                    // A sample ends segment vertexIndex-1 and, unless it is the last sample, also
                    // starts segment vertexIndex.
                    if (vertexIndex == vertexCount - 1) {
                        _lineRenderer[vertexIndex - 1].SetPosition(1, curPoint);
                    } else {
                        _lineRenderer[vertexIndex - 1].SetPosition(1, curPoint);
                        _lineRenderer[vertexIndex].SetPosition(0, curPoint);
                    }
                } else {
                    _lineRenderer[0].SetPosition(vertexIndex, curPoint);
                }

                curveDistance += (curPoint - prevCurvePoint).magnitude;
                prevCurvePoint = curPoint;
            }
            vertexIndex++;
        }

        if (_useOptimalTarget) {
            for (int i = 0; i < _lineRenderer.Count; i++) {
                // Without a cut, vertexCount points make vertexCount-1 segments; after a cut at
                // index k, vertexCount equals k and segments 0 to k-1 are filled.
                if (i < (cutOff ? vertexCount : vertexCount - 1)) {
                    _lineRenderer[i].enabled = true;
                } else {
                    _lineRenderer[i].enabled = false;
                    _lineRenderer[i].SetPosition(0, Vector3.zero);
                    _lineRenderer[i].SetPosition(1, Vector3.zero);
                }
            }
        }

        // Divides by vertexCount rather than the segment count, and the clipped final piece is not
        // added to curveDistance.
        var averageDistance = curveDistance / vertexCount;

        for (int i = 0; i < _material.Count; i++) {
            // Tiling is 144 per unit of average length, and width grows with it: an average of 2
            // gives scale 288, then 288 × 0.0007 = 0.2016, for a width of 0.2616.
            _material[i].mainTextureScale = new Vector2(averageDistance * 144, 1);
            var multiplier = _material[i].mainTextureScale.x * DynamicLineWidthMultiplier;
            _lineRenderer[i].SetWidth(InitialLineWidth + multiplier, InitialLineWidth + multiplier);
        }
    }
}
