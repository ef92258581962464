/*
 * Slides the login and registration panels in and out by playing named Animator states, each
 * started through a short coroutine that sets the Animator's "speed" float and jumps to a point in
 * the clip. Start plays the logo and login intro. After that, UI handlers pass a state string, and
 * each branch starts a group of transitions together, typically hiding the logo and login panel
 * while another panel moves in. Every coroutine in a group starts in the same frame, so the order
 * of calls inside a branch does not stagger the animations. Each Animator field must be assigned
 * and must have the named states on layer 0.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives login and registration panels by playing named Animator states. Each public handler takes
/// the button's state string, and unknown strings do nothing.
/// </summary>
public class UILoginSceneController : MonoBehaviour
{
    /// <summary>
    /// Logo and Login leave together with LogoOut and LoginSlideMtoL and come back with LogoIn and
    /// LoginSlideLtoM, so every branch that uses one of these also uses the other.
    /// </summary>
    public Animator Logo;
    public Animator Login;
    public Animator PhoneRegister;
    public Animator PhoneVerify;
    public Animator EmailRegister;
    public Animator EmailVerify;
    public Animator EmailForget;
    public Animator CreateUserProfile;
    public TMP_Text EmailVertifyText;

    /// <summary>
    /// Playback multiplier passed to the Animator "speed" float for all transitions.
    /// </summary>
    private float speed = 1.9f;

    /// <summary>
    /// Unity calls Start once before the first frame, so the intro runs as soon as the scene loads.
    /// </summary>
    void Start()
    {
        // Intro animations play at 1.3 instead of the usual speed.
        StartCoroutine(PlayAnimation(Logo, "LogoSlide", 1.3F));
        StartCoroutine(PlayAnimation(Login, "LoginSlideStart", 1.3F));
    }

    /// <summary>
    /// Each branch plays the same Logo and Login exit and differs only in which panel it brings in.
    /// </summary>
    public void LoginFunc(string state)
    {
        if (state == "EmailRegister")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            // The email register panel reuses the phone-register clip names.
            StartCoroutine(PlayAnimation(EmailRegister, "PhoneRegisterRtoM", speed));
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
        else if (state == "VerifyEmail")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            StartCoroutine(PlayAnimation(EmailVerify, "EmailVerifyRtoM", speed));
        }
    }

    /// <summary>
    /// The "back" branch undoes LoginFunc's "EmailRegister" branch with the matching return clips.
    /// </summary>
    public void EmailRegisterFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            StartCoroutine(PlayAnimation(EmailRegister, "PhoneRegisterMtoR", speed));
        }
        else if (state == "ok")
        {
            // Moves verify in from the right while register exits to the left.
            StartCoroutine(PlayAnimation(EmailVerify, "EmailVerifyRtoM", speed));
            StartCoroutine(PlayAnimation(EmailRegister, "PhoneRegisterMtoL", speed));
        }
    }
    /// <summary>
    /// The "back" branch undoes EmailRegisterFunc's "ok" branch. The "ok" branch closes verify and
    /// returns to the login view instead, and "Resend" plays nothing.
    /// </summary>
    public void EmailVerifyFunc(string state)
    {
        if (state == "back")
        {
            StartCoroutine(PlayAnimation(EmailVerify, "EmailVerifyMtoR", speed));
            StartCoroutine(PlayAnimation(EmailRegister, "PhoneRegisterLtoM", speed));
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

    /// <summary>
    /// Both branches play the same three clips, so "back" and "ok" look the same on screen.
    /// </summary>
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
            StartCoroutine(PlayAnimation(Logo, "LogoIn", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideLtoM", speed));
            StartCoroutine(PlayAnimation(EmailForget, "EmailSlideMtoR", speed));
        }

    }
    /// <summary>
    /// The phone panels follow the same pattern as EmailRegisterFunc, with PhoneVerify in place of
    /// EmailVerify.
    /// </summary>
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
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterMtoL", speed));
            StartCoroutine(PlayAnimation(PhoneVerify, "PhoneVerifyRtoM", speed));
        }
    }
    /// <summary>
    /// Only "back" animates here, returning to the phone register panel. "ok" and "Resend" are
    /// accepted but play nothing.
    /// </summary>
    public void PhoneVerifyFunc(string state)
    {
        if (state == "back")
        {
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

    /// <summary>
    /// The branches differ in what leaves the screen before RegisterSlide plays. "Email" hides the
    /// logo and login, "Facebook" moves nothing else, "PhoneSms" takes out the verify panel, and
    /// "Phone" takes out the phone register panel.
    /// </summary>
    public void CreateUserProfileFunc(string state)
    {
        if (state == "Email")
        {
            StartCoroutine(PlayAnimation(Logo, "LogoOut", speed));
            StartCoroutine(PlayAnimation(Login, "LoginSlideMtoL", speed));
            // The panel is activated before Play, because an Animator on an inactive object can't
            // play.
            CreateUserProfile.gameObject.SetActive(true);
            StartCoroutine(PlayAnimation(CreateUserProfile, "RegisterSlide", speed));

        }
        else if (state == "Facebook")
        {
            CreateUserProfile.gameObject.SetActive(true);
            StartCoroutine(PlayAnimation(CreateUserProfile, "RegisterSlide", speed));
        }
        else if (state == "PhoneSms")
        {
            StartCoroutine(PlayAnimation(PhoneVerify, "PhoneVerifyMtoR", speed));
            CreateUserProfile.gameObject.SetActive(true);
            StartCoroutine(PlayAnimation(CreateUserProfile, "RegisterSlide", speed));
        }
        else if (state == "Phone")
        {
            StartCoroutine(PlayAnimation(PhoneRegister, "PhoneRegisterMtoL", speed));
            CreateUserProfile.gameObject.SetActive(true);
            StartCoroutine(PlayAnimation(CreateUserProfile, "RegisterSlide", speed));
        }
    }
    /// <summary>
    /// A speed of 1 or more starts the clip at normalised time 0. Below 1 (including negative, for
    /// reverse play) it starts at the end, 1.0. Speed is written to the Animator's "speed"
    /// parameter. The callback, if any, runs one frame later.
    /// </summary>
    IEnumerator PlayAnimation(Animator _anim, string name, float speed, System.Action callback = null)
    {
        // For example, with speed 1.9 the clip starts at normalised time 0, and with speed 0.5 it
        // starts at 1.0.
        if (speed >= 1.0F)
        {
            _anim.SetFloat("speed", speed);
            // Calling Play with a layer and a normalised time restarts the state from that point,
            // even if it is already playing.
            _anim.Play(name, 0, 0);
        }
        else
        {
            _anim.SetFloat("speed", speed);
            _anim.Play(name, 0, 1.0F);
        }

        yield return null;

        if (callback != null)
        {
            callback();
        }
    }
}
