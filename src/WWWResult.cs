/// <summary>
/// Plain data holder for a web response: error code and message, share link and ID, and gold and
/// kill counts.
/// </summary>
public class WWWResult
{
    public int error;
    public string msg;
    public string link;
    public int __v;
    public string shareUUID;
    public string name;
    public string _id;
    public bool invited;
    public int kill;
    public int goldToday;
    public int shareGoldTotal;
    public int gold;
    public int portaiture;
}
