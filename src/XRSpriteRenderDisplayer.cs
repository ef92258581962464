/*
 * Turntable-style image viewer: horizontal touch movement changes a rotation angle, and pinching
 * changes a zoom factor. Each frame, the angle picks one of Textures to show on a RawImage, drawn
 * at the current scale. Touch handlers are subscribed on enable and removed on disable, and
 * enabling resets the angle to 0 and the zoom to 1.
 */
using SWork.Extension;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using Sirenix.OdinInspector;
using UnityEngine.EventSystems;

public class XRSpriteRenderDisplayer : MonoBehaviour {
    public Texture DefualtTexture;
    public Texture[] Textures;

    [SerializeField] RawImage TargetRender;

    [ShowInInspector] float _rotate;

    public void OnEnable() {
        EasyTouch.On_TouchDown += OnDrag;
        EasyTouch.On_Pinch += Zoom;

        _rotate = 0;
        _zoom = 1f;
    }

    float _zoom = 1f;
    public float ZoomSpeed = 1f;

    private void Zoom(Gesture gesture) {
        
        // The change is scaled by frame time and then clamped, so the image stays between half and
        // five times its size.
        _zoom += gesture.deltaPinch * ZoomSpeed * Time.deltaTime;
        _zoom = Mathf.Clamp(_zoom, .5f, 5f);
    }

    private void OnDisable() {
        EasyTouch.On_TouchDown -= OnDrag;
        EasyTouch.On_Pinch -= Zoom;
    }

    public float RangeCircle = 360;

    private void OnDrag(Gesture gesture) {
        // Adding RangeCircle before the modulo keeps the angle non-negative for steps smaller than
        // a full circle; for example, 10 - 30 + 360 gives 340.
        _rotate = (_rotate - gesture.deltaPosition.x + RangeCircle) % RangeCircle;
        _rotate =  _rotate % RangeCircle;
        Debug.Log("dragging");
    }

    private void Update() {
        DisplayTexture();
        DisplayZoom();
    }

    private void DisplayZoom() {
        // Only x and y are scaled; the two-argument Vector3 constructor sets z to 0.
        TargetRender.gameObject.transform.localScale = new Vector3(_zoom, _zoom);
    }

    private void DisplayTexture() {
        Texture texture = null;
        int index = -1;
        if (Textures != null) {
            // Maps the angle onto a frame index, e.g. 90 of 360 with 8 textures gives frame 2;
            // near 360 it rounds to Length, which wraps to the first frame.
            index = Mathf.RoundToInt((_rotate / RangeCircle) * Textures.Length);
            index = Mathf.Clamp(index == Textures.Length ? 0 : index, 0, Textures.Length - 1);
        }

        texture = Textures.GetIndex(index);

        // When no texture is found for the index, the default texture is shown instead.
        if (texture != null) {
            TargetRender.texture = texture;
        }
        else {
            TargetRender.texture = DefualtTexture;
        }

        Debug.Log("index = " + index);
    }
}
