using Firebase.Auth;

/// <summary>
/// The signed-in user; the sign-in scene itself is not part of this code.
/// </summary>
public static class User
{
    public static string UserId { get { return FirebaseAuth.DefaultInstance.CurrentUser.UserId; } }

    public static string Email { get { return FirebaseAuth.DefaultInstance.CurrentUser.Email; } }
}
