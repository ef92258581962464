/*
 * Lists the languages of a LanguageSetting as pooled buttons under Content. Open stores the
 * setting, and each OnOpen rebuilds the list. Every pooled button is marked reusable, one button
 * is activated per language entry, and those left unused are deactivated. Clicking a button sets
 * the override language and reopens the view, which rebuilds the buttons.
 */
using Pool;
using SWork.Unity.Extension;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSettingView : CanvasUI
{
    public Button Prefab;
    public RectTransform Content;

    private PoolManager<Button> _buttonPool;
    private LanguageSetting _setting;

    protected override void OnInitialize()
    {
        base.OnInitialize();
        _buttonPool = new PoolManager<Button>(CreateButtonInstance);
    }

    private Button CreateButtonInstance()
    {
        var button = Instantiate(Prefab);
        button.transform.SetParent(Content.transform);
        button.transform.localScale = Vector3.one;
        return button;
    }

    protected override void OnOpen()
    {
        // The buttons are built before the base open runs, so the view opens with the list already
        // filled.
        GenerateButton(_setting);
        base.OnOpen();
    }

    public void Open(LanguageSetting setting)
    {
        _setting = setting;
        Open();
    }
    
    private void GenerateButton(LanguageSetting setting)
    {
        _buttonPool.MarkAllAsReusable();
        foreach (var language in setting.Setting)
        {
            Debug.Log("Active language -> "+language.Language);
            _buttonPool.ActivateObject(button =>
            {
                ActiveButton(button,language);
            });
        }
        
        _buttonPool.Cleanup(DeactiveButton);
    }

    private void DeactiveButton(Button button)
    {
        button.DeactiveGameObject();
    }
    
    private void ActiveButton(Button button,LanguageSetting.LanguageOverrideText language)
    {
        // Pooled buttons are reused, so earlier click handlers are removed before the one for this
        // language is added.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=>
        {
            LanguageOverrideText.Language = language.Language;
            Open();
        });
        button.GetComponentInChildren<Text>().Set(language.DisplayText);
        var state = button.GetComponent<StateGraphicBase>();
        // Buttons without a state graphic skip the focus marking but are still activated.
        if (state != null)
        {
            if (language.Language == MultiLanguageString.Language)
                state.Focus();
            else state.Unfocus();
        }
        button.ActiveGameObject();
    }
}
