/*
 * Routes profile navigation requests to the ProfileView that registers itself here; each call does
 * nothing while no view is set, and SetView ignores views of other types.
 */
using UnityEngine;

public class ProfileController : ControllerBase<ProfileController>
{
    public ProfileView View => (ProfileView)GetView();
    
    public void OpenDefaultView()
    {
        View?.OpenDefaultProfile();
    }
    public void OpenEditView()
    {
        View?.OpenEditProfile();
    }

    public void OpenLanguaView()
    {
        View?.OpenLanguageSelector();
    }

    public override void OpenView()
    {
        OpenDefaultView();
    }

    public override void SetView(IView view)
    {
        if (view is ProfileView)
        {
            base.SetView(view);
        }
    }
}
