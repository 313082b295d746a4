/// <summary>
/// A sign-in the SDK reported: who, the SDK's sign and its time.
/// </summary>
public class LoginResultBrief
{
    public string username;
    public string sign;
    public string time;
}
