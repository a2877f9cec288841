public class CustomCursor : UnityEngine.MonoBehaviour
{
    public UnityEngine.Camera uiCamera;

    private UISprite mSprite;
    private UnityEngine.Transform mTrans;

    private void Start()
    {
        mTrans = transform;

        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }

    private void Update()
    {
        UnityEngine.Vector3 pos = UnityEngine.Input.mousePosition;

        if (uiCamera != null)
        {
            // Since the screen can be of different than expected size, we want to convert
            // mouse coordinates to view space, then convert that to world position.
            pos.x = UnityEngine.Mathf.Clamp01(pos.x / UnityEngine.Screen.width);
            pos.y = UnityEngine.Mathf.Clamp01(pos.y / UnityEngine.Screen.height);
            pos.z = -1f;
            mTrans.position = uiCamera.ViewportToWorldPoint(pos);
            
            // For pixel-perfect results
            if (uiCamera.isOrthoGraphic)
            {
                mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(mTrans.localPosition, mTrans.localScale);
            }
        }
        else
        {
            // Simple calculation that assumes that the camera is of fixed size
            pos.x -= UnityEngine.Screen.width * 0.5f;
            pos.y -= UnityEngine.Screen.height * 0.5f;
            mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(pos, mTrans.localScale);
        }
    }
}
