/*
 * Controller for the home screen: it queries the location system's readiness when constructed and
 * stores only HomeView instances as its view.
 */
using Core.System;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;


public class HomeController : ControllerBase<HomeController>, IController {
    public HomeView View => (HomeView) GetView();

    public HomeController() {
        LocationSystem.Instance.IsReady();
    }

    public override void SetView(IView view) {
        // Other view types are ignored, which keeps the cast in the View property valid.
        if (view is HomeView) {
            base.SetView(view);
        }
    }
}
