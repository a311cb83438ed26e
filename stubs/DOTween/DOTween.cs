// Plain stand-in of DOTween (DG.Tweening): the game's files import its namespace and call nothing from it.
namespace DG.Tweening
{
    public static class DOTween { }
}
