// Stand-in for DOTween (not the real one): the scripts only import its namespace, so one empty type gives it.
namespace DG.Tweening
{
    public class DOTween
    {
    }
}
