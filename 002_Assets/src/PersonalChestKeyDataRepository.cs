/*
 * Field-only record describing a personal chest key, filled by Json.NET from its fields.
 */
using Newtonsoft.Json;

[JsonObject(MemberSerialization.Fields)]
public class PersonalChestKeyData
{
    public readonly string KeyIcon;
    public readonly string NameLocalKey;
    public readonly string DescLocalKey;
    public readonly string ExchangeMoneyType;
    public readonly int ExchangeRate;
}
