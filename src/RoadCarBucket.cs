using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Each cat has a hidden copy in the car. Dropping a cat hides it and shows its matching copy.
/// </summary>
public class RoadCarBucket : AbstractDragAndDropTarget<RoadCatsId>
{
    [Inject] private readonly SoundManager _soundManager;
    [SerializeField] private List<RoadCatButton> _dupeCatInCar;
    [SerializeField] private RoadQuestLanding _roadQuestLanding;

    /// <summary>
    /// Matches by RoadCatId and uses the first match only. A cat with no copy just plays the sound.
    /// </summary>
    public void MoveCatInCar(RoadCatButton cat)
    {
        _soundManager.PlaySfx("gameBatterfly_inJar");
        for (int i = 0; i < _dupeCatInCar.Count; i++)
        {
            if (_dupeCatInCar[i].RoadCatId == cat.RoadCatId)
            {
                cat.Hide(1f, 0.2f);
                _roadQuestLanding.DropCat(cat.RoadCatId);
                StartCoroutine(ShowCat(_dupeCatInCar[i]));

                return;
            }
        }
    }
    
    private IEnumerator ShowCat(RoadCatButton catInCar)
    {
        
        // Lets the dropped cat start fading before the seated copy appears.
        yield return new WaitForSeconds(0.4f);

        catInCar.Show();
        catInCar.IsSit = true;

        bool allIsSitting = true;

        // The quest completes only when every copy is seated.
        for (int i = 0; i < _dupeCatInCar.Count; i++)
        {
            if (!_dupeCatInCar[i].IsSit)
            {
                allIsSitting = false;
            }
        }

        if (allIsSitting)
        {
            _roadQuestLanding.CompleteQuest();
        }

    }
    public override bool Compare(RoadCatsId id) => true;

    private void Awake()
    {
        // Copies start hidden; Show activates them.
        foreach (var cat in _dupeCatInCar)
        {
            cat.gameObject.SetActive(false);
        }
    }
}
