/*
 * Declares an empty plain class that is not a MonoBehaviour.
 */
using Firebase.Auth;
using Firebase.Database;
using Newtonsoft.Json;
using UnityEngine;

public class FirebaseHandlerTest 
{
    
}
