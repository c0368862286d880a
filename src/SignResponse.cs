/*
 * Serializable data class holding two public strings, a local id and a token, with an empty
 * constructor.
 */
using System;

[System.Serializable]
public class SignResponse
{
    public string localId;
    public string idToken;

    public SignResponse()
    {
    }
}
