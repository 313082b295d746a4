// Stand-in for the voice service's callback object: the one instance, nothing more.
namespace MuGameAccess
{
    public class VoiceCallBack
    {
        static readonly VoiceCallBack instance = new VoiceCallBack();

        public static VoiceCallBack GetInstance() { return instance; }
    }
}
