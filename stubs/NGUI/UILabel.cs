// Stand-in for NGUI's UILabel: a widget holding its text (BBCode such as [b] is kept as written).
public class UILabel : UIWidget
{
    public string text = "";
}
