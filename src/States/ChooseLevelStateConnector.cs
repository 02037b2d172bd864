/*
 * Builds the level-select grid. FillWithLevels destroys the tiles from the last call, instantiates
 * one prefab copy per level, and lets FillLevelObject turn on the prefab children that match each
 * level's state. Each tile carries all its variants as named children, and every child that is not
 * picked is hidden. Clicking a tile's button calls onLevelClicked with that tile's LevelConfig.
 */
using Common.Managers;
using Common.Managers.States.UI;
using Gameplay;
using Maps;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class ChooseLevelStateConnector : UIConnector
    {
        public delegate void OnLevelClicked(LevelConfig levelConfig);

        public GridLayoutGroup levelsGrid;

        public GameObject levelPrefab;

        public ScrollRect scrollRect;

        public GameObject waitingOverlayGameObject;

        [NonSerialized]
        public OnLevelClicked onLevelClicked;

        private Dictionary<string, Sprite> loadedLocationIcons = new Dictionary<string, Sprite>();
        /// <summary>
        /// Tracks the tiles made by the last fill so that the next fill can destroy them.
        /// </summary>
        private List<GameObject> spawnedLevelsGameObjects = new List<GameObject>();

        private void Awake()
        {
        }

        public void FillWithLevels(List<LevelConfig> levelConfig)
        {
            loadedLocationIcons.Clear();

            foreach (var item in spawnedLevelsGameObjects)
            {
                Destroy(item);
            }
            spawnedLevelsGameObjects.Clear();

            var levelsManager = Manager.Get<LevelsManager>();
        
            foreach(var item in levelConfig)
            {
                var newLevel = Instantiate(levelPrefab);

                FillLevelObject(levelsManager, newLevel, item);

                // Passing false keeps the prefab's local transform, so the GridLayoutGroup lays
                // the tile out.
                newLevel.transform.SetParent(levelsGrid.transform, false);

                spawnedLevelsGameObjects.Add(newLevel);
            }

            // 1 is the top of a vertical ScrollRect, so the list opens at its first row.
            scrollRect.verticalNormalizedPosition = 1.0f;
        }
                    
        private void FillLevelObject(LevelsManager manager, GameObject levelGO, LevelConfig config)
        {
            LevelsManager.LevelState state = manager.GetStateFor(config);

            string childName = null;
            // Picks the variant child by state: AVAIBLE uses "2", BLOCKED uses "3", and every
            // other state, FINISHED included, uses "1".
            switch (state)
            {
            case LevelsManager.LevelState.AVAIBLE:
                childName = "2";
                break;
            case LevelsManager.LevelState.BLOCKED:
                childName = "3";
                break;
            default:
                childName = "1";
                break;
            }

            var hasRankingForLevel = RankingsIdentifiers.RankingsEnabledForLevelNo(config.levelNo);

            for (int i = 0; i < levelGO.transform.childCount; i++)
            {
                var child = levelGO.transform.GetChild(i);
                if (child.name == childName)
                {
                    child.gameObject.SetActive(true);

                    var text = child.GetComponentInChildren<Text>();
                    if (text != null)
                    {
                        // Ad levels show no number; the AdIcon beside the text is shown instead.
                        if (!config.showAdLevel)
                        {
                            text.text = config.levelNo.ToString();
                        }
                        else
                        {
                            text.text = string.Empty;
                        }

                        var adTransform = text.transform.parent.FindChild("AdIcon");
                        if (adTransform != null)
                        {
                            if (!config.showAdLevel)
                            {
                                adTransform.gameObject.SetActive(false);
                            }
                            else
                            {
                                adTransform.gameObject.SetActive(true);
                            }
                        }
                    }

                    var button = child.GetComponentInChildren<Button>();
                    if (button != null)
                    {
                        var thatConfig = config;
                        // The listener calls onLevelClicked without a null check, so it must be
                        // set before any tile is clicked.
                        button.onClick.AddListener(() =>
                        {
                            onLevelClicked(thatConfig);
                        });
                    }

                    if (state == LevelsManager.LevelState.FINISHED)
                    {
                        int currentStars = manager.GetStarsForLevel(config.levelNo);

                        var starsGroup = child.FindChildRecursively("StarsGroup");
                        // Turns on the inner child of the first currentStars star slots. With 2
                        // stars, slots 0 and 1 light up, so StarsGroup needs at least as many
                        // slots as the stored stars.
                        for (int s = 0; s < currentStars; s++)
                        {
                            starsGroup.GetChild(s).GetChild(0).gameObject.SetActive(true);
                        }
                    }
                }
                else if(state == LevelsManager.LevelState.BLOCKED
                          && child.name == "CupDisabled"
                          && hasRankingForLevel)
                {
                    // A blocked level with a ranking shows the disabled cup.
                    child.gameObject.SetActive(true);
                }
                else if (state != LevelsManager.LevelState.BLOCKED
                         && child.name == "CupEnabled"
                         && hasRankingForLevel)
                {
                    child.gameObject.SetActive(true);
                    // Moves the cup under the first grandchild of the chosen variant, so it shows
                    // inside the tile.
                    child.SetParent(levelGO.transform.FindChild(childName).GetChild(0).GetChild(0), false);
                    // Reparenting removes the cup from levelGO, so later children shift down by
                    // one, and stepping i back revisits the same index. With the cup at index 4 of
                    // 6, the child from index 5 moves to 4 and would otherwise be skipped.
                    --i;
                }
                else
                {
                    // Hides the other variants and the cups that do not apply, so the prefab's
                    // starting visibility does not matter.
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
}
