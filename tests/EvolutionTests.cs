using System.Linq;
using _Project.UI_Scripts;
using LORMEVIA.Core;
using LORMEVIA.Gameplay.Evolution;
using LORMEVIA.Gameplay.OrbEaters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Row = LORMEVIA.Gameplay.Evolution.EvolutionNodeDetailPanelView;

namespace LORMEVIA.Tests
{
    public class EvolutionTests : Host
    {
        private readonly EvolutionTreeService _tree;

        public EvolutionTests()
        {
            Boot();
            _tree = G.EvolutionTreeService;
        }

        private (float, float, float) Stores() => (G.ResourceService.Energy, G.ResourceService.Genetics, G.ResourceService.Adaptation);

        [Fact]
        public void NodeButtonShowsNameAndStateFollowsTheTreeAndSelectsItsNode()
        {
            var scene = Inactive("Tree");
            (Image background, Button button, TMP_Text label) Make(string node)
            {
                var parts = (Add<Image>(scene), Button(scene), Text(scene));
                Add<EvolutionNodeButtonView>(scene, ("_node", Node(node)), ("_button", parts.Item2), ("_label", parts.Item3), ("_background", parts.Item1));
                return parts;
            }
            var cilia = Make("Cilia");
            var mouth = Make("Mouth");
            var flagellum = Make("Flagellum");
            scene.SetActive(true);

            Assert.Equal("Реснички", cilia.label.text);
            Assert.Equal(new Color(0.2f, 0.7f, 0.3f), cilia.background.color);
            Assert.Equal(new Color(0.3f, 0.3f, 0.3f), mouth.background.color);
            Assert.Same(UnityEngine.Resources.Load<Sprite>("Sprites/Blank"), flagellum.background.sprite);
            Assert.Equal(Color.white, flagellum.background.color);

            G.ResourceService.AddAdaptation(4f);
            _tree.Purchase(Node("Cilia"));
            Assert.Equal(new Color(0.2f, 0.4f, 0.8f), cilia.background.color);

            mouth.button.onClick.Invoke();
            Assert.Same(Node("Mouth"), G.EvolutionNodeSelection.SelectedNode);
        }

        private Row BuildDetails(out TMP_Text[] texts, out GameObject[] objects, out Button open, OrbEaterSpawner spawner = null)
        {
            var scene = Inactive("Details");
            texts = Enumerable.Range(0, 12).Select(_ => Text(scene)).ToArray();
            objects = Enumerable.Range(0, 4).Select(i => Child(scene)).ToArray();
            open = Button(scene);
            var panel = Add<Row>(scene, ("_titleText", texts[0]), ("_descriptionText", texts[1]), ("_unlocksText", texts[2]),
                ("_energyCostText", texts[3]), ("_geneticsCostText", texts[4]), ("_adaptationCostText", texts[5]), ("_openNodeButton", open),
                ("_iconMappings", new[] { new Row.NodeIconMapping { Node = Node("Mouth"), IconObject = objects[0] }, new Row.NodeIconMapping { Node = Node("Cilia"), IconObject = objects[1] } }),
                ("_effectRows", new[] { new Row.EffectRow { Label = texts[6], Value = texts[7] }, new Row.EffectRow { Label = texts[8], Value = texts[9] } }),
                ("_requirementRows", new[] { new Row.RequirementRow { NameText = texts[10], CheckmarkObject = objects[2] }, new Row.RequirementRow { NameText = texts[11], CheckmarkObject = objects[3] } }),
                ("orbEaterSpawner", spawner));
            scene.SetActive(true);
            return panel;
        }

        [Fact]
        public void DetailPanelShowsThePlaceholderOrTheSelectedNode()
        {
            BuildDetails(out var texts, out var objects, out var open);
            string Shown() => string.Join("|", texts.Select(t => t.gameObject.activeSelf ? t.text : "-"));
            string Visible() => string.Concat(objects.Select(o => o.activeSelf ? "1" : "0"));

            Assert.Equal("Выберите узел|Выберите узел на дереве, чтобы узнать больше о его эффектах и требованиях.|||||-|-|-|-|-|-", Shown());
            Assert.Equal("0000", Visible());
            Assert.False(open.interactable);

            G.EvolutionNodeSelection.Select(Node("Mouth"));
            Assert.Equal("Ротовая щель|Первый шаг к хищничеству: нужны реснички и жгутик.|—|50|20|10|Поиск сфер|+75%|Область клика|+2|Реснички|Жгутик", Shown());
            Assert.Equal("1000", Visible());
            Assert.False(open.interactable);

            G.ResourceService.AddAdaptation(4f);
            _tree.Purchase(Node("Cilia"));
            Assert.Equal("1010", Visible());

            G.EvolutionNodeSelection.Select(Node("Membrane"));
            Assert.Equal("Мембрана|Оболочка клетки, с которой начинается эволюция.|Реснички, Жгутик, Псевдоподия|0|0|0|-|-|-|-|-|-", Shown());

            G.EvolutionNodeSelection.Select(Node("Flagellum"));
            _tree.AddImpulse(EvolutionBranch.Movement, 5);
            Assert.Equal("Поиск сфер|+50%|-|-|Мембрана|-", string.Join("|", texts.Skip(6).Select(t => t.gameObject.activeSelf ? t.text : "-")));
            Assert.Equal("3", texts[5].text);
            Assert.True(open.interactable);
        }

        [Fact]
        public void OpenButtonBuysTheNodeWithTheImpulseDiscountAndRestylesTheCreatures()
        {
            var spawner = Add<OrbEaterSpawner>(Inactive("Spawner"));
            BuildDetails(out _, out _, out var open, spawner);
            G.ResourceService.AddAdaptation(10f);
            _tree.AddImpulse(EvolutionBranch.Movement, 5);
            G.EvolutionNodeSelection.Select(Node("Flagellum"));

            open.onClick.Invoke();

            Assert.Equal((70f, 40f, 7f), Stores());
            Assert.True(_tree.IsPurchased(Node("Flagellum")));
            Assert.Equal(0, _tree.GetImpulse(EvolutionBranch.Movement));
            Assert.Equal(0.5f, _tree.TotalOrganismSeekBonus);
            Assert.Same(Node("Flagellum").changeSprite, Get<Sprite>(spawner, "orbEaterSprite"));
            Assert.Equal(EvolutionNodeState.Locked, _tree.GetState(Node("Mouth")));
            Assert.True(_tree.Purchase(Node("Cilia")));
            Assert.Equal(EvolutionNodeState.Available, _tree.GetState(Node("Mouth")));
            Assert.Equal((2f, 1f), (_tree.TotalEnergyRateBonus, _tree.TotalGeneticsRateBonus));
        }

        [Fact]
        public void PurchaseRefusesLockedBoughtOrTooDearNodesAndKeepsTheImpulse()
        {
            _tree.AddImpulse(EvolutionBranch.Filtration, 3);
            _tree.AddImpulse(EvolutionBranch.Filtration, 2);
            _tree.AddImpulse(EvolutionBranch.None, 5);
            _tree.AddImpulse(EvolutionBranch.Structure, 0);
            Assert.Equal((3, 0, 0), (_tree.GetImpulse(EvolutionBranch.Filtration), _tree.GetImpulse(EvolutionBranch.None), _tree.GetImpulse(EvolutionBranch.Structure)));

            Assert.False(_tree.Purchase(Node("Mouth")));
            Assert.False(_tree.Purchase(Node("Membrane")));
            G.ResourceService.AddAdaptation(1f);
            Assert.False(_tree.Purchase(Node("Cilia")));
            Assert.Equal((100f, 50f, 1f), Stores());
            Assert.Equal(3, _tree.GetImpulse(EvolutionBranch.Filtration));

            G.ResourceService.AddAdaptation(23f);
            G.ResourceService.AddEnergy(20f);
            foreach (var name in new[] { "Cilia", "Flagellum", "Pseudopod", "Mouth" })
                Assert.True(_tree.Purchase(Node(name)));
            Assert.Equal((1f, 3), (_tree.TotalOrganismSeekBonus, _tree.TotalClickAreaLevel));
        }

        [Fact]
        public void ResetButtonLeavesOnlyTheStartersAndClearsImpulsesWithoutRefund()
        {
            var scene = Inactive("Tree");
            var reset = Button(scene);
            Add<EvolutionTreeResetButtonView>(scene, ("_resetButton", reset));
            scene.SetActive(true);
            G.ResourceService.AddAdaptation(4f);
            _tree.Purchase(Node("Cilia"));
            _tree.AddImpulse(EvolutionBranch.Movement, 5);
            var spent = Stores();

            reset.onClick.Invoke();

            Assert.Equal(new[] { "Membrane" }, _tree.AllNodes.Where(_tree.IsPurchased).Select(n => n.name));
            Assert.Equal(0, _tree.GetImpulse(EvolutionBranch.Movement));
            Assert.Equal(0f, _tree.TotalEnergyRateBonus);
            Assert.Equal(spent, Stores());
        }

        [Fact]
        public void TreePanelToggleAndZoomButtonsStepWithinTheLimits()
        {
            var scene = Inactive("Gameplay");
            var panel = Child(scene, "TreePanel");
            Button toggle = Button(scene), less = Button(scene), more = Button(scene);
            var percent = Text(scene);
            Add<EvolutionTreePanelToggle>(scene, ("_toggleButton", toggle), ("_treePanel", panel));
            Add<TreePanelScaleController>(scene, ("buttonLessScale", less), ("buttonMoreScale", more), ("treePanel", panel.transform),
                ("currentScaleText", percent), ("minScale", 0.5f), ("maxScale", 1f), ("scaleStep", 0.25f));
            scene.SetActive(true);
            Assert.False(panel.activeSelf);
            toggle.onClick.Invoke();
            Assert.True(panel.activeSelf);
            toggle.onClick.Invoke();
            Assert.False(panel.activeSelf);

            less.onClick.Invoke();
            Assert.Equal(("75%", 0.75f, 0.75f), (percent.text, panel.transform.localScale.x, panel.transform.localScale.z));
            less.onClick.Invoke();
            less.onClick.Invoke();
            Assert.Equal(("50%", 0.5f), (percent.text, panel.transform.localScale.y));
            for (int i = 0; i < 3; i++)
                more.onClick.Invoke();
            Assert.Equal(("100%", 1f), (percent.text, panel.transform.localScale.x));
        }
    }
}
