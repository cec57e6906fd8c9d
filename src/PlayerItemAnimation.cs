/*
 * Shows looping Spine effects for the speed and strength power-ups on two child skeletons, which
 * Awake finds by name and Start hides. Each OnPlay call shows one effect and places it relative to
 * a sorting order: speed one step behind, strength one step in front. The Cancel calls clear the
 * effect's tracks and hide it again.
 */
using UnityEngine;
using Spine.Unity;

public class PlayerItemAnimation : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimationStrong;
    public SkeletonAnimation skeletonAnimationSpeed;

    public MeshRenderer meshRendererStrong;
    public MeshRenderer meshRendererSpeed;

    string animationSpeed = "effect_speed";
    string animationStrong = "effect_strong";


    void Awake()
    {
        // Awake overwrites any references assigned in the inspector with the children named here.
        skeletonAnimationStrong = transform.FindChild("PlayerStrongAnimation").GetComponent<SkeletonAnimation>();

        meshRendererStrong = transform.FindChild("PlayerStrongAnimation").GetComponent<MeshRenderer>();

        skeletonAnimationSpeed = transform.FindChild("PlayerSpeedAnimation").GetComponent<SkeletonAnimation>();

        meshRendererSpeed = transform.FindChild("PlayerSpeedAnimation").GetComponent<MeshRenderer>();
    }

    void Start()
    {
        skeletonAnimationSpeed.gameObject.SetActive(false);
        skeletonAnimationStrong.gameObject.SetActive(false);
    }

    public void OnPlayAnimationSpeed(int orderLayer)
    {
        skeletonAnimationSpeed.gameObject.SetActive(true);
        // With orderLayer 10, the speed effect gets order 9 and draws behind, while the strength
        // effect gets 11 and draws in front.
        meshRendererSpeed.sortingOrder = (orderLayer - 1);
        skeletonAnimationSpeed.state.SetAnimation(0, animationSpeed, true);
    }

    public void OnCancelAnimationSpeed()
    {
        skeletonAnimationSpeed.state.ClearTracks();
        skeletonAnimationSpeed.gameObject.SetActive(false);
    }

    public void OnPlayAnimationStrong(int orderLayer)
    {
        skeletonAnimationStrong.gameObject.SetActive(true);
        meshRendererStrong.sortingOrder = (orderLayer + 1);
        skeletonAnimationStrong.state.SetAnimation(0, animationStrong, true);
    }

    public void OnCancelAnimationStrong()
    {
        skeletonAnimationStrong.state.ClearTracks();
        skeletonAnimationStrong.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only visible effects are moved; a hidden one gets its order again from its next OnPlay call.
    /// </summary>
    public void OnSetLayer(int legSortingOrder)
    {
        if (skeletonAnimationSpeed.gameObject.activeSelf)
        {
            meshRendererSpeed.sortingOrder = legSortingOrder - 1;
        }

        if(skeletonAnimationStrong.gameObject.activeSelf)
        {
            meshRendererStrong.sortingOrder = legSortingOrder + 1;
        }
    }
}
