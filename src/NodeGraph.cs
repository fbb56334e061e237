using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class NodeGraph : MonoBehaviour
{
    [Inject] private readonly SoundManager _soundManager;
    
    [SerializeField] public List<NodePoint> Nodes;
    [SerializeField] private TentGameController _tentGame;

    /// <summary>
    /// Called after a node is filled. It makes the first InActive node in list order Usable, so the
    /// list order sets the drawing order. With no InActive node left, the shape closes through node 0
    /// and the next quest starts.
    /// </summary>
    public void Fill()
    {
        _soundManager.PlaySfx("gameCommon_rightAction");
        bool allFilled = true;
        
        for (int i = 0; i < Nodes.Count; i++)
        {
            if (Nodes[i].State == NodeState.InActive)
            {
                // For example, with 5 nodes and index 2 the first InActive one, the bar is at 0.4 and
                // the text shows 3.
                _tentGame.SetProgress(i / (float)Nodes.Count, Nodes.Count - i);
                Nodes[i].Init(NodeState.Usable);
                allFilled = false;
                break;
            }
        }
        
        if (allFilled)
        {
            _tentGame.SetProgress(1, 0);
            Nodes[0].Connect();
            _tentGame.NextGame();
        }
        else
        {
            _tentGame.CatsDance();
        }
    }
    
    public void ErrorSnd()
    {
        _soundManager.PlaySfx("gameCommon_wrongAction");
    }
}
