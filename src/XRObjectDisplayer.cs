using HedgehogTeam.EasyTouch;
using SWork.Unity.Extension;
using LordaDex.Screenshot;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
#if UNITY_EDITOR
using UnityEditor;

#endif
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine.Events;


public class XRObjectDisplayer : CanvasUI {
    public Text ObjectName;

    [Header("Audio")] public AudioSource AudioSource;
    public Button PlayButton;
    public Button LoadButton;
    public string LoadingAnimationState;
    public Animator LoadAnimation;
    public Button StopButton;

    [Header("Video")] [OdinSerialize] public RawImage VideoPlane;
    [OdinSerialize] public VideoPlayer VideoPlayer;

    [Header("Sprites")] [OdinSerialize] public XRSpriteRenderDisplayer XRSpriteRender;
    
    [Header("Decorator")]
    public GameObject Ground;

    public GameObject Water;

    [Header("Capture")]
    public ScreenshotManager ScreenshotManager;
    public Button CaptureButton;
    public Button LoadingCaptureButton;
    public Animator LoadingCaptureAnimation;

    
    private XRDataWrapper _currentXR;

    private GameObject _currentModel;

    [ShowInInspector] public SystemLanguage Language => MultiLanguageString.Language;

    protected override void OnSetup() {
        base.OnSetup();
        ScreenshotManager.onCaptureBeginDelegate += OnStartCapture;
        ScreenshotManager.onCaptureEndDelegate += OnEndCapture;
    }

    public void Open(XRDataWrapper xrData) {
        _currentXR = xrData;
        ResetUI();
        Open();
        ObjectName.Set(xrData?.GetName() ?? "Not found");
        SelectDisplayType(xrData);
    }

    public void PlayAudio() {
        var language = Language;
        var url = string.Empty;
        if (_currentXR?.ReferenceData?.LanguageSoundURL?.TryGetValue(language, out url) ?? false) {
            Debug.Log("Try load Audio from URL -> " + url);
            SoundDatabase.Instance.GetAudio(url).
                Progress(
                    progress => {
                        ShowLoadingAudioButton(progress);
                    }).
                Then(
                clip => {
                    Debug.Log("resolved.. then play audio");
                    PlayAudio(clip);
                }
            ).
            Catch(
                exception => {
                    ShowPlayAudioButton();
                    ShowError(exception);
                }
            );
        }
    }

    public void StopAudio() {
        AudioSource.Stop();
        ShowPlayAudioButton();
    }

    private void ShowStopAudioButton() {
        StopButton.ActiveGameObject();
        PlayButton.DeactiveGameObject();
        LoadButton.DeactiveGameObject();
    }

    private void ShowLoadingAudioButton() {
        StopButton.DeactiveGameObject();
        PlayButton.DeactiveGameObject();
        LoadButton.ActiveGameObject();
        
        LoadAnimation.Play(LoadingAnimationState);
    }
    
    private void ShowLoadingAudioButton(float progress) {
        if(!LoadButton.gameObject.activeInHierarchy) {
            ShowLoadingAudioButton();
        }
        LoadButton.image.fillAmount = progress;
    }

    private void ShowPlayAudioButton() {
        StopButton.DeactiveGameObject();
        LoadButton.DeactiveGameObject();
        PlayButton.ActiveGameObject();
    }

    private void ShowError(Exception exception) {
        Debug.Log(exception.ToString());
    }

    private void PlayAudio(AudioClip clip) {
        Debug.Log("Play audio -> " + clip.name);
        AudioSource.clip = clip;
        AudioSource.Play();
        ShowStopAudioButton();
    }


    /// <summary>
    /// Find suitable displayer from data this is kinda hard code for just now. We need to find way to make it generic.
    /// </summary>
    /// <param name="xrData"></param>
    private void SelectDisplayType(XRDataWrapper xrData) {
        if (xrData?.ReferenceData == null) {
            return;
        }

        var type = xrData.ReferenceData.GetType();
        Debug.Log("DisplayObject " + xrData.ID + " type of -> " + type.ToString());

        if (type == typeof(VideoData)) {
            PlayVideoData(xrData.ReferenceData as VideoData);
        }
        else if (type == typeof(ModelData)) {
            ShowModel(xrData);
        }
        else if (type == typeof(SpriteData)) {
            ShowSpriteData(xrData.ReferenceData as SpriteData);
        }

        ShowPlayAudioButton();
    }

    private void ResetUI() {
        if (VideoPlane != null) {
            VideoPlane.enabled = false;
        }

        if (VideoPlayer != null) {
            VideoPlayer.Stop();
            Debug.Log("VideoStopped");
            try {
                if (VideoPlayer.targetTexture != null) {
                    var rendTex = VideoPlayer.targetTexture;
                    if (rendTex != null) {
                        rendTex.DiscardContents();
                        rendTex.Release();
                    }

                    Debug.Log("Renderer Texture stopped");
                }
            }
            catch (Exception e) {
                Debug.LogWarning("No renderer texture do nothing. " + e.ToString());
            }
        }

        if (Ground != null) {
            Ground.Deactive();
        }

        if (Water != null) {
            Water.Deactive();
        }

        if (_currentModel != null) {
            _currentModel.Deactive();
            _currentModel = null;
        }

        XRSpriteRender.DeactiveGameObject();


        StopAudio();
    }

    private void ShowModel(XRDataWrapper xrData) {
        var modelData = xrData.ReferenceData as ModelData;
        ShowModelData(modelData);
        if (modelData.Model != null) {
            _currentModel = modelData.Model.gameObject;
            if (xrData.GetDetectedRange() > 0) {
                modelData.Model.AppearByGeodistance(xrData.ReferenceGeology);
            }
            else {
                modelData.Model.transform.position = new Vector3(0, 0, 0);
            }

            modelData.Model.Replay();
        }

        if (modelData.Model.ObjectOrNull()?.Require == ModelObject.RequireExtra.Water) {
            Water.Active();
        }
        else if (modelData.Model.ObjectOrNull()?.Require == ModelObject.RequireExtra.Ground) {
            Ground.Active();
        }
    }


    static Dictionary<string, ModelObject> _modelCache = new Dictionary<string, ModelObject>();
    private void ShowModelData(ModelData modelData) {
        if (modelData == null || modelData.Model == null) {
            Debug.Log("No model data");
            return;
        }

        ModelObject model = null;
        if (_modelCache.ContainsKey(modelData.ID) && _modelCache[modelData.ID] != null) {
            model = _modelCache[modelData.ID];
        } else {
            model = Instantiate(modelData.Model);
            DontDestroyOnLoad(model.gameObject);
            _modelCache[modelData.ID] = model;
        }
        modelData.Model = model;
        model.ActiveGameObject();
    }

    private void PlayVideoData(VideoData videoData) {
        VideoPlane.enabled = true;
        if (videoData.Clip != null) {
            VideoPlayer.source = VideoSource.VideoClip;
            VideoPlayer.clip = videoData.Clip;
        }
        else if (videoData.URL != string.Empty) {
            VideoPlayer.source = VideoSource.Url;
            VideoPlayer.url = videoData.URL;
        }

        VideoPlayer.Play();
    }

    private void ShowSpriteData(SpriteData data) {
        XRSpriteRender.Textures = data.Textures;
        XRSpriteRender.ActiveGameObject();
    }


    protected override void OnClose() {
        base.OnClose();
        ResetUI();
    }

    private void HideAllDecorator() {
        Water.Deactive();
        Ground.Deactive();
    }

    public void Capture() {
        ScreenshotManager.Capture();
    }

    private void OnStartCapture() {
        CaptureButton.DeactiveGameObject();
        LoadingCaptureButton.ActiveGameObject();

        LoadingCaptureAnimation.Play(LoadingAnimationState);
    }

    private void OnEndCapture() {
        CaptureButton.ActiveGameObject();
        LoadingCaptureButton.DeactiveGameObject();
    }
}
