/*
 * Once all its triggers complete, hands its frame list and last-comics flag to the ComicsContainer
 * found on the same GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Comics : TriggeredBehaviour
{
    [SerializeField]
    private bool LastComics;

    [SerializeField]
    private List<ComicsFrame> Frames;

    private ComicsContainer Container;
    public override void Awake()
    {
        base.Awake();
        Container = GetComponent<ComicsContainer>();
    }

    protected override void TriggersComplete()
    {
        Container.ShowFrames(Frames, LastComics);
    }
}
