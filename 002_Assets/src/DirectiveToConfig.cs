using UnityEngine;

/// <summary>
/// 빌드시 컴파일 디렉티브로 설정된 변수들을 Config에 추가.
/// </summary>
public class DirectiveToConfig
{
    public static void Apply()
    {
        var config = Melvezo.GameSystem.Config;
        // Variant is always added as Release here, whatever the build directives were.
        config.Add("Variant", "Release");
    }
}
