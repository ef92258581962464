/*
 * Drives login screen transitions by playing named Animator states together: the logo and login
 * panel leave as a register or forgot panel enters, and back actions reverse that. Public methods
 * take strings from UI events such as "back" or "ok"; strings they don't test for and empty
 * branches do nothing. All animations go through the PlayAnimation coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILoginSceneController_New : MonoBehaviour
{
    public Animator Logo;
    public Animator Login;

    public Animator PhoneRegister;
    public Animator PhoneVerify;

    public Animator EmailRegister;
    public Animator EmailVerify;
    public Animator EmailForget;

    /// <summary>
    /// Shared speed for transitions; 1.9 is at least 1, so PlayAnimation starts these states from
    /// their beginning.
    /// </summary>
    private float speed = 1.9f;

    void Start()
    {
        StartCoroutine(PlayAnimation(Logo, "LogoSlide", 1.3F));
        StartCoroutine(PlayAnimation(Login, "LoginSlideStart", 1.3F));
    }

    public void LoginFunc(string state)
    {
        if (state == "EmailRegister")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            // Only this panel is activated before its animation; the other panels are played as
            // they are.
            EmailRegister.gameObject.SetActive(true);
            StartCoroutine(PlayAnimation(EmailRegister, "RegisterSlide", speed));
        }
        else if (state == "EmailForget")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            StartCoroutine(PlayAnimation(EmailForget, "EmailSlideRtoM", speed));
        }
        else if (state == "PhoneRegister")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterRtoM", speed));
        }
    }

    public void EmailRegisterFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            // A speed of -1.6 is below 1, so RegisterSlide starts from its end rather than its
            // start.
            StartCoroutine(PlayAnimation(EmailRegister, "RegisterSlide", -1.6f));
        }
        else if (state == "ok")
        {

        }

    }
    public void EmailVerifyFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(EmailVerify, "EmailVerifyMtoR", speed));
            // Going back replays RegisterSlide from the start to bring the register panel in
            // again.
            StartCoroutine(PlayAnimation(EmailRegister, "RegisterSlide", speed));
        }
        else if (state == "ok")
        {
            StartCoroutine(PlayAnimation(EmailVerify, "EmailVerifyMtoR", speed));
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
        }
        else if (state == "Resend")
        {

        }

    }

    public void EmailForgetFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            StartCoroutine(PlayAnimation(EmailForget, "EmailSlideMtoR", speed));
        }
        else if (state == "ok")
        {
            // OK and back run identical animations, returning to the login panel either way.
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            StartCoroutine(PlayAnimation(EmailForget, "EmailSlideMtoR", speed));
        }

    }
    public void PhoneRegisterFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterMtoR", speed));
        }
        else if (state == "ok")
        {
            // OK swaps the phone register panel for the verify panel without touching the logo or
            // login panel.
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterMtoL", speed));
            StartCoroutine(PlayAnimation(PhoneVerify, "PhoneVerifyRtoM", speed));
        }
    }
    public void PhoneVerifyFunc(string state)
    {
        if (state == "back")
        {
            // Back plays the reverse pair of the phone register OK transition.
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterLtoM", speed));
            StartCoroutine(PlayAnimation(PhoneVerify, "PhoneVerifyMtoR", speed));
        }
        else if (state == "ok")
        {

        }
        else if (state == "Resend")
        {

        }

    }

    IEnumerator PlayAnimation(Animator _anim, string name, float speed, System.Action callback = null)
    {
        // Speeds of 1 or more start the state at normalized time 0; anything lower, including
        // negatives, starts it at 1, the end. Either way the value is written to the Animator's
        // "speed" float parameter.
        if (speed >= 1.0F)
        {
            _anim.SetFloat("speed", speed);
            _anim.Play(name, 0, 0);
        }
        else
        {
            _anim.SetFloat("speed", speed);
            _anim.Play(name, 0, 1.0F);
        }
        // The callback runs one frame after Play, not when the animation finishes.
        yield return null;

        if (callback != null)
        {
            callback();
        }
    }
}
