// Stand-in for NGUI's UISprite: a widget naming its atlas sprite, with a fill amount from 0 to 1.
public class UISprite : UIWidget
{
    public string spriteName = "";

    public float fillAmount = 1f;
}
