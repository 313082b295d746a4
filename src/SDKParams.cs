// The SDK's parameter objects; the game reads nothing of them.
public class UserExtraData
{
}

public class DictParam
{
}

public class PayParams
{
}
