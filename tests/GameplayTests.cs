using System.Linq;
using LORMEVIA.Core;
using LORMEVIA.Gameplay;
using LORMEVIA.Gameplay.Evolution;
using LORMEVIA.Gameplay.OrbEaters;
using LORMEVIA.Gameplay.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class GameplayTests : Host
    {
        public GameplayTests() => Boot();

        /// <summary>Chooses, in a fresh event's selection, the first strategy whose multiplier differs from 1.</summary>
        private static EventStrategyChoice ChooseStrategyWith(System.Func<LORMEVIA.Gameplay.Events.EventStrategy, float> multiplier)
        {
            var events = G.GameEventService;
            events.Tick(20f);
            int index = System.Array.FindIndex(events.CurrentEvent.Strategies, s => multiplier(s) != 1f);
            events.SelectStrategy(index);
            return new EventStrategyChoice(events.CurrentEvent, multiplier(events.SelectedStrategy));
        }

        private record EventStrategyChoice(LORMEVIA.Gameplay.Events.GameEventSO Event, float Multiplier);

        private static GameObject Prefab(string name, string tag, params System.Type[] components)
        {
            var go = Child(Inactive("Prefabs"), name);
            go.tag = tag;
            foreach (var type in components)
                go.AddComponent(type);
            return go;
        }

        private static RectTransform Area(GameObject scene, float width, float height)
        {
            var area = (RectTransform)Child(scene, "Area").transform;
            area.sizeDelta = new Vector2(width, height);
            return area;
        }

        private static GameObject OrbPrefab() => Prefab("EnergyOrb", "EnergyOrb", typeof(EnergyOrb), typeof(Collider2D));

        [Fact]
        public void GameplayTickGrowsEnergyAndGeneticsByTheTreeBonusesTimesTheStrategy()
        {
            Buy("Cilia");
            var resources = G.ResourceService;
            var scene = Inactive("EntryGameplayScene");
            Add<EntryGameplay>(scene);
            scene.SetActive(true);
            float energy = resources.Energy, genetics = resources.Genetics;

            Frames(40, 0.5f);

            Assert.Equal(LORMEVIA.Gameplay.Events.GameEventPhase.Selection, G.GameEventService.Phase);
            Assert.Equal(energy + 2f * 20f, resources.Energy, 3);
            Assert.Equal(genetics + 1f * 20f, resources.Genetics, 3);

            G.GameEventService.SelectStrategy(0);
            var strategy = G.GameEventService.SelectedStrategy;
            energy = resources.Energy;
            genetics = resources.Genetics;
            Frames(10, 0.5f);

            Assert.Equal(2f * strategy.EnergyRateStrategyMultiplier, resources.EnergyRatePerSecond, 3);
            Assert.Equal(1f * strategy.GeneticRateStrategyMultiplier, resources.GeneticsRatePerSecond, 3);
            Assert.Equal(energy + resources.EnergyRatePerSecond * 5f, resources.Energy, 3);
            Assert.Equal(genetics + resources.GeneticsRatePerSecond * 5f, resources.Genetics, 3);
        }

        [Fact]
        public void ResourceServiceIgnoresNonPositiveAmountsRefusesWhatIsMissingAndStaysAtZero()
        {
            var resources = new ResourceService();
            resources.AddEnergy(-5f);
            resources.AddEnergy(0f);
            resources.AddAdaptation(-1f);
            Assert.Equal((100f, 0f), (resources.Energy, resources.Adaptation));

            Assert.False(resources.TrySpend(10f, 10f, 1f));
            Assert.False(resources.TrySpendGenetics(51f));
            Assert.Equal((100f, 50f, 0f), (resources.Energy, resources.Genetics, resources.Adaptation));
            Assert.True(resources.TrySpendGenetics(20f));
            Assert.True(resources.TrySpend(100f, 30f, 0f));
            Assert.Equal((0f, 0f), (resources.Energy, resources.Genetics));

            resources.Tick(10f, 1f, -3f, -3f);

            Assert.Equal((0f, 0f, -3f), (resources.Energy, resources.Genetics, resources.EnergyRatePerSecond));
        }

        [Fact]
        public void ResourcePanelsShowStoresAndSignedRatesAndFollowChanges()
        {
            var scene = Inactive("Hud");
            var texts = Enumerable.Range(0, 10).Select(_ => Text(scene)).ToArray();
            Add<ResourceTopPanelView>(scene, ("energyQuantityText", texts[0]), ("energyRateText", texts[1]), ("geneticsQuantityText", texts[2]),
                ("geneticsRateText", texts[3]), ("adaptationQuantityText", texts[4]), ("populationCounterText", texts[5]));
            Add<ResourcePanelView>(scene, ("_energyText", texts[6]), ("_geneticsText", texts[7]), ("_adaptationText", texts[8]), ("_populationText", texts[9]));
            scene.SetActive(true);
            string Shown() => string.Join("|", texts.Select(t => t.text));

            Assert.Equal("100|+0/с|50|+0/с|0|50|Энергия: 100|Генетика: 50|Адаптация: 0|Популяция: 50", Shown());

            G.ResourceService.AddEnergy(12300f);
            G.ResourceService.Tick(1f, 1f, 0f, -2f);

            Assert.Equal("12.4K|+0/с|48|-2/с|0|50|Энергия: 12400|Генетика: 48|Адаптация: 0|Популяция: 50", Shown());
        }

        [Fact]
        public void NumberFormatShortensThousandsAndMillionsWithSigns()
        {
            Assert.Equal("999", NumberFormat.Compact(999f));
            Assert.Equal("1K", NumberFormat.Compact(1000f));
            Assert.Equal("12.4K", NumberFormat.Compact(12400f));
            Assert.Equal("1.2M", NumberFormat.Compact(1_200_000f));
            Assert.Equal("-1.5K", NumberFormat.Compact(-1500f));
            Assert.Equal("+3/с", NumberFormat.CompactRate(3f));
            Assert.Equal("-2.5K/с", NumberFormat.CompactRate(-2500f));
        }

        [Fact]
        public void EnergyOrbAppearsEveryIntervalInsideTheAreaAndPaysOnceWhenClicked()
        {
            var choice = ChooseStrategyWith(s => s.EnergyOrbStrategyMultiplier);
            var scene = Inactive("EntryGameplayScene");
            var area = Area(scene, 400f, 300f);
            Add<EnergyOrbSpawner>(scene, ("spawnArea", area), ("spawnIntervalSeconds", 2f), ("energyPerOrb", 5f),
                ("orbSize", new Vector2(40f, 40f)), ("energyOrbPrefab", OrbPrefab()));
            scene.SetActive(true);
            float interval = 2f * choice.Event.OrbSpawnIntervalMultiplier;

            Frames((int)(interval / 0.25f) - 1, 0.25f);
            Assert.Empty(Object.FindObjectsByType<EnergyOrb>(FindObjectsSortMode.None));
            Frames(1, 0.25f);
            var orb = Assert.Single(Object.FindObjectsByType<EnergyOrb>(FindObjectsSortMode.None));
            var position = ((RectTransform)orb.transform).anchoredPosition;
            Assert.InRange(position.x, -180f, 180f);
            Assert.InRange(position.y, -130f, 130f);

            float energy = G.ResourceService.Energy;
            orb.GetComponent<Button>().onClick.Invoke();
            orb.Collect();
            Assert.Equal(energy + 5f * choice.Multiplier, G.ResourceService.Energy);
            Frames(1, 0.01f);
            Assert.True(orb == null);
        }

        [Fact]
        public void ClickAreaFollowsTheTreeLevelAndTheMouseAndCollectsOverlappingOrbs()
        {
            var scene = Inactive("EntryGameplayScene");
            var canvas = Add<Canvas>(scene, ("scaleFactor", 2f));
            var circle = (RectTransform)Child(scene, "Circle").transform;
            var area = Add<EnergyClickArea>(scene, ("_circle", circle), ("_canvas", canvas));
            Add<EnergyClickAreaPresenter>(scene, ("clickArea", area));
            EnergyOrb OrbAt(float x, float y)
            {
                var orb = Add<EnergyOrb>(scene);
                ((RectTransform)orb.transform).sizeDelta = new Vector2(20f, 20f);
                ((RectTransform)orb.transform).anchoredPosition = new Vector2(x, y);
                return orb;
            }
            EnergyOrb near = OrbAt(140f, 50f), far = OrbAt(300f, 300f);
            scene.SetActive(true);
            Input.mousePosition = new Vector3(100f, 50f);

            Frames(1, 0.02f, leftClick: true);
            Assert.False(circle.gameObject.activeSelf);
            Assert.True(near != null);

            Buy("Pseudopod");
            Assert.True(circle.gameObject.activeSelf);
            Assert.Equal(new Vector2(32f, 32f), circle.sizeDelta);

            Frames(1, 0.02f, leftClick: true);
            Assert.Equal(new Vector2(100f, 50f), (Vector2)circle.localPosition);
            Assert.True(near == null);
            Assert.True(far != null);
        }

        [Fact]
        public void CreaturesSpawnUpToTheCapStayInsideSeekOrbsAndEatThemForDoubleEnergy()
        {
            Buy("Cilia", "Flagellum", "Mouth");
            var scene = Inactive("EntryGameplayScene");
            var area = Area(scene, 400f, 400f);
            var spawner = Add<OrbEaterSpawner>(scene, ("spawnArea", area), ("spawnIntervalSeconds", 1f), ("maxOrbEaters", 2),
                ("orbEaterPrefab", Prefab("OrbEater", "Untagged", typeof(OrbEater), typeof(Image), typeof(Collider2D))),
                ("orbEaterSize", new Vector2(20f, 20f)));
            Add<EnergyOrbSpawner>(scene, ("spawnArea", area), ("spawnIntervalSeconds", 6f), ("energyPerOrb", 5f),
                ("orbSize", new Vector2(20f, 20f)), ("energyOrbPrefab", OrbPrefab()));
            scene.SetActive(true);
            float energy = G.ResourceService.Energy;

            Frames(119, 0.1f);

            var creatures = Object.FindObjectsByType<OrbEater>(FindObjectsSortMode.None);
            Assert.Equal(2, creatures.Length);
            Assert.All(creatures, c => Assert.InRange(((RectTransform)c.transform).anchoredPosition.x, -190f, 190f));
            Assert.All(creatures, c => Assert.InRange(((RectTransform)c.transform).anchoredPosition.y, -190f, 190f));
            Assert.Empty(Object.FindObjectsByType<EnergyOrb>(FindObjectsSortMode.None));
            Assert.Equal(energy + 2f * 5f, G.ResourceService.Energy);

            var sprite = UnityEngine.Resources.Load<Sprite>("Sprites/Blank");
            spawner.SetSprite(sprite);
            Assert.All(creatures, c => Assert.Same(sprite, c.GetComponent<Image>().sprite));
            spawner.SetMaxOrbEaters(3);
            Frames(10, 0.1f);
            var third = Assert.Single(Object.FindObjectsByType<OrbEater>(FindObjectsSortMode.None).Except(creatures));
            Assert.Same(sprite, third.GetComponent<Image>().sprite);
        }

        [Fact]
        public void CreatureCapFollowsTheStrategyAndANegativeMaximumStopsSpawning()
        {
            ChooseStrategyWith(s => s.OrganismRateStrategyMultiplier);
            var scene = Inactive("EntryGameplayScene");
            var spawner = Add<OrbEaterSpawner>(scene, ("spawnArea", Area(scene, 400f, 400f)), ("spawnIntervalSeconds", 1f), ("maxOrbEaters", 2),
                ("orbEaterPrefab", Prefab("OrbEater", "Untagged", typeof(OrbEater))));
            scene.SetActive(true);

            Frames(5, 1f);
            Assert.Single(Object.FindObjectsByType<OrbEater>(FindObjectsSortMode.None));

            spawner.SetMaxOrbEaters(-1);
            G.GameEventService.Tick(30f);
            Frames(5, 1f);
            Assert.Single(Object.FindObjectsByType<OrbEater>(FindObjectsSortMode.None));
        }
    }
}
