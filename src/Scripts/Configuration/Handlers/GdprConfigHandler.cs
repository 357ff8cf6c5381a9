// GDPR popup settings: list "gdprConfig" with columns "key" and "value".
public class GdprConfigHandler : GeneralConfigHandler
{
    protected override string ListName
    {
        get { return "gdprConfig"; }
    }
}
