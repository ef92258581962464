/*
 * Sends a named message with one argument to every active root GameObject; Unity's
 * BroadcastMessage carries it down each hierarchy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageChangeLogin : MonoBehaviour {
    public static void BroadcastAll(string methodName, object parameter) {
        var goes = FindObjectsOfType( typeof( GameObject ) );
 
        foreach ( GameObject g in goes ) {
            // Only roots are targeted because the broadcast already reaches their descendants, so
            // children would otherwise get it twice.
            if ( g && g.transform.parent == null )
            {
                g.gameObject.BroadcastMessage( methodName, parameter, SendMessageOptions.DontRequireReceiver );
            }
        }
 
    }
}
