/*
 * Title scene: the start button scales toward 1.1x over half a second and snaps back each loop,
 * forever, and EnterSceneTwo loads build index 2.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneUI : MonoBehaviour
{
    //开始按钮
    public Transform btn;

    private void Start()
    {
        btn.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1,LoopType.Restart) ;
    }

    //进入第二个场景
    public void EnterSceneTwo()
    {
        SceneManager.LoadScene(2);
    }
}
