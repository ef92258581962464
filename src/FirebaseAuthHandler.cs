/*
 * Declares an empty class that holds no state and runs no code.
 */
using UnityEngine;
using Firebase.Auth;

public class FirebaseAuthHandler
{

}
