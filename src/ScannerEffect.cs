/*
 * Drives a sonar pulse as a camera image effect. StartScan plays a bat sound and spawns a pooled
 * light. A normal scan resets ScanDistance and moves the origin to the bat, after which Update
 * grows the distance by Speed each second; an infinite scan instead parents the light to the bat.
 * Each frame OnRenderImage passes the origin and distance to EffectMaterial and draws a
 * full-screen quad whose second texture coordinate carries the far-plane corner rays.
 */
using UnityEngine;

/// <summary>
/// Because of this attribute, OnEnable and OnRenderImage also run in the editor, so the fields they
/// use must be set there too.
/// </summary>
[ExecuteInEditMode]
public class ScannerEffect : MonoBehaviour
{
    private float sonarCooldown = 0;
    public Transform ScannerOrigin;
    public Transform Bat;
    public string LightSource;
    public string LightSourceInfinite;
    public Material EffectMaterial;
    public float ScanDistance;
    public float MaxScanDistance;
    public float Speed;
    public string Button;
    private Camera _camera;
    /// <summary>
    /// Set by a normal scan; while it is true, Update keeps increasing ScanDistance.
    /// </summary>
    private bool _scanning;

    void Start ()
    {
        MaxScanDistance = GameGlobal.Gameplay.SonarRange;
        Speed = GameGlobal.Gameplay.SonarSpeed;
        sonarCooldown = 0;
        // For example, playerNum 2 gives the input name "Sonar1".
        Button = "Sonar" + (Bat.GetComponent<BatFlightControl>().playerNum - 1);
        // A playerNum of 0 maps to 1. For example, 3 gives "Lightsource 3" and "Infinite
        // Lightsource 3".
        var lightNum = Bat.GetComponent<BatFlightControl>().playerNum == 0 ? 1 : Bat.GetComponent<BatFlightControl>().playerNum;
        

        // GetComponentInChildren searches this object before its children.
        GetComponentInChildren<ScannerEffect>().LightSource = "Lightsource " + lightNum;
        GetComponentInChildren<ScannerEffect>().LightSourceInfinite = "Infinite Lightsource " + lightNum;

        // The maximum distance is sent to the material once, at Start.
        EffectMaterial.SetFloat("_MaxScanDistance", MaxScanDistance);
    }

    void Update()
    {
        if (_scanning)
        {
            // For example, with Speed 20 the ring widens by 20 units per second.
            ScanDistance += Time.deltaTime * Speed;
        }
    }

    void OnEnable()
    {
        _camera = GetComponent<Camera>();
        // Asks the camera to generate a depth texture that the material can sample.
        _camera.depthTextureMode = DepthTextureMode.Depth;
    }

    public void StartScan(bool IsInfinite)
    {
        var batName = "Bat " + (LegrandUtility.Random(0, 4) + 1);

        SoundManager.PlaySoundEffectOneShot(batName, false);

        if (!IsInfinite)
        {
            _scanning = true;

            ScanDistance = 0;
            // The origin is fixed at the bat's position when the scan starts, so the pulse does
            // not follow the bat.
            ScannerOrigin.transform.position = Bat.transform.position;

            var tempSource = PoolingSystem.Instance.InstantiateAPS(LightSource);
            // The light's range tweens to MaxScanDistance and returns to the pool after
            // SonarLightTime.
            tempSource.GetComponent<LightBehavior>().Animate(MaxScanDistance, GameGlobal.Gameplay.SonarLightTime);
            tempSource.transform.position = ScannerOrigin.transform.position;
        }
        else
        {
            var tempSource = PoolingSystem.Instance.InstantiateAPS(LightSource);
            tempSource.GetComponent<LightBehavior>().Infinite(MaxScanDistance, GameGlobal.Gameplay.InfiniteSonarTime);
            // Parenting the light with a zero local offset keeps it on the bat as the bat moves.
            tempSource.transform.SetParent(Bat, true);
            tempSource.transform.localPosition = new Vector3(0, 0, 0);
        }
        
    }
        
    /// <summary>
    /// The effect runs after opaque geometry is drawn and before transparent geometry.
    /// </summary>
    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        EffectMaterial.SetVector("_WorldSpaceScannerPos", ScannerOrigin.position);
        EffectMaterial.SetFloat("_ScanDistance", ScanDistance);
        RaycastCornerBlit(src, dst, EffectMaterial);
    }

    void RaycastCornerBlit(RenderTexture source, RenderTexture dest, Material mat)
    {
        // Compute Frustum Corners
        float camFar = _camera.farClipPlane;
        float camFov = _camera.fieldOfView;
        float camAspect = _camera.aspect;

        float fovWHalf = camFov * 0.5f;

        // fieldOfView is vertical, so the horizontal half-extent is the vertical tangent times the
        // aspect ratio.
        Vector3 toRight = _camera.transform.right * Mathf.Tan(fovWHalf * Mathf.Deg2Rad) * camAspect;
        Vector3 toTop = _camera.transform.up * Mathf.Tan(fovWHalf * Mathf.Deg2Rad);

        Vector3 topLeft = (_camera.transform.forward - toRight + toTop);
        // Rescaling every normalised corner to this length makes each corner ray end on the far
        // plane. For example, with fov 60, aspect 1 and far 1000, tan 30° ≈ 0.577 and the length
        // is √(1 + 0.333 + 0.333) ≈ 1.291, giving rays 1291 long whose forward part is 1000.
        float camScale = topLeft.magnitude * camFar;

        topLeft.Normalize();
        topLeft *= camScale;

        Vector3 topRight = (_camera.transform.forward + toRight + toTop);
        topRight.Normalize();
        topRight *= camScale;

        Vector3 bottomRight = (_camera.transform.forward + toRight - toTop);
        bottomRight.Normalize();
        bottomRight *= camScale;

        Vector3 bottomLeft = (_camera.transform.forward - toRight - toTop);
        bottomLeft.Normalize();
        bottomLeft *= camScale;

        // Custom Blit, encoding Frustum Corners as additional Texture Coordinates
        RenderTexture.active = dest;

        // The source image is bound as _MainTex.
        mat.SetTexture("_MainTex", source);

        GL.PushMatrix();
        GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

        mat.SetPass(0);

        GL.Begin(GL.QUADS);

        // The vertices run bottom-left, bottom-right, top-right, top-left in the 0..1 ortho space.
        // Texture coordinate 0 is the UV and texture coordinate 1 is the matching corner ray,
        // interpolated so each pixel receives its view ray.
        GL.MultiTexCoord2(0, 0.0f, 0.0f);
        GL.MultiTexCoord(1, bottomLeft);
        GL.Vertex3(0.0f, 0.0f, 0.0f);

        GL.MultiTexCoord2(0, 1.0f, 0.0f);
        GL.MultiTexCoord(1, bottomRight);
        GL.Vertex3(1.0f, 0.0f, 0.0f);

        GL.MultiTexCoord2(0, 1.0f, 1.0f);
        GL.MultiTexCoord(1, topRight);
        GL.Vertex3(1.0f, 1.0f, 0.0f);

        GL.MultiTexCoord2(0, 0.0f, 1.0f);
        GL.MultiTexCoord(1, topLeft);
        GL.Vertex3(0.0f, 1.0f, 0.0f);

        GL.End();
        // Restores the matrices saved by PushMatrix.
        GL.PopMatrix();
    }
}
