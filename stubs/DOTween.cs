// Stand-in for DOTween (DG.Tweening): MainMenuee imports the namespace and calls nothing in it.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
