/*
 * A tappable node in a NodeGraph. Pressing a Usable node makes it Fill, draws its connecting line
 * and calls the graph's Fill, which enables the next node. Pressing a node in any other state only
 * plays the graph's error sound.
 */
using DG.Tweening;
using UnityEngine;


public class NodePoint : AbstractButton
{
    [SerializeField] private tk2dClippedSprite _lastConnect;
    
    [SerializeField] public NodeState State;
    [SerializeField] private tk2dSprite _clFill;
    [SerializeField] private tk2dSprite _clInking;
    [SerializeField] private NodeGraph _graph;
    
    private void Start()
    {
        Init(State);
    }

    private void SwitchToFill()
    {
        // Fill state: orange body and dark outline.
        _clFill.color = new Color32(255, 137, 0, 255);
        _clInking.color = new Color32(129, 38, 10, 255);

        // Stops the endless pulse started in SwitchToUsable and restores the scale, which could
        // otherwise freeze mid-pulse.
        transform.DOKill();
        transform.localScale = Vector3.one;
    }

    private void SwitchToUsable()
    {
        _clFill.color = new Color32(255, 255, 255, 255);
        _clInking.color = new Color32(129, 38, 10, 255);

        transform.DOScale(Vector3.one * 1.35f, .5f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.OutSine);
    }

    public void Init(NodeState newState)
    {
        State = newState;

        // Any other state, such as InActive, only changes State and leaves the visuals as they
        // are.
        if (newState == NodeState.Fill)
        {
            SwitchToFill();
        } 
        else if (newState == NodeState.Usable)
        {
            SwitchToUsable();
        }
    }

    protected override void ButtonPressed()
    {
        if (State == NodeState.Usable)
        {
            Init(NodeState.Fill);
            Connect();
            _graph.Fill();
        }
        else
        {
            _graph.ErrorSnd();
        }
    }

    public void Connect()
    {
        // Reveals the line by tweening the clip rect's x to 0 over 0.2 s. The y, width and height
        // are reset to 0, 1 and 1 on every step.
        DOTween.To(() => _lastConnect.ClipRect.x, 
            newValue => _lastConnect.ClipRect = new Rect(newValue, 0, 1, 1), 0, .2f);
    }
}
