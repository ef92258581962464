/*
 * Wraps an InputField and forwards its text to subscribers: Search sends the current text through
 * SearchEvent and OnInputChanging relays edits through InputChangeEvent, and each does nothing
 * when no one is subscribed; opening clears the field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SearchBar : UIAbstraction
{
    public InputField SearchInput;

    public Action<string> SearchEvent;
    public Action<string> InputChangeEvent;

    protected override void OnClose()
    {
        base.OnClose();
        gameObject.SetActive(false);
    }
    protected override void OnOpen()
    {
        base.OnOpen();

        SearchInput.text = string.Empty;
        gameObject.SetActive(true);
    }

    public void Search()
    {
        if (SearchEvent == null)
            return;

        SearchEvent(SearchInput.text);
    }
    public void OnInputChanging(string text)
    {
        if (InputChangeEvent == null)
            return;

        InputChangeEvent(text);
    }

    public void SetInput(string keyword)
    {
        SearchInput.text = keyword;
    }
}
