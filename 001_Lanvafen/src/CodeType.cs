/// <summary>
/// What a verification code is asked for (the "type" that ApplyAuthCode sends): 1 register,
/// 2 log in and 3 reset a forgotten password are passed as numbers by their screens; the
/// account-settings screens use these.
/// </summary>
public enum CodeType
{
    修改密码 = 4,
    设置手机 = 5,
    验证诗云账户 = 6,
}
