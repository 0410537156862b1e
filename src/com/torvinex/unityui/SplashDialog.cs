/*
 * A BaseDialog adding nothing; its type alone tells it apart.
 */
namespace com.torvinex.unityui
{
    public class SplashDialog : BaseDialog
    {
    }
}
