using System;

/// <summary>
/// One language the app offers: Code is the LauguageType name (also the Resources folder of its
/// profiles), Name its own name as shown in the language list, TranslateCode its code for the
/// translation service.
/// </summary>
[Serializable]
public class LanguageCodeSetting
{
    public string Code;
    public string Name;
    public string TranslateCode;

    public LanguageCodeSetting()
    {
    }

    public LanguageCodeSetting(string code, string name, string translateCode)
    {
        Code = code;
        Name = name;
        TranslateCode = translateCode;
    }
}
