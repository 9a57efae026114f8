/*
 * Fills a character card from its static model. The portrait sprite is fetched by the character's
 * id and the rarity is applied to every rarity icon. Water cost and reward labels are shown only
 * when their values are positive, and SetCardMaterial applies one material across the icons.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.ZombiesWar.Utils.Behaviours.Sprites;
using Zaltanix.ZombiesWar.Characters;

namespace Zaltanix.ZombiesWar.Ui.Views
{
	public class CardView : MonoBehaviour
	{
		[Inject] IAssetProvider _assetProvider;

		[SerializeField] private Image[] _faceIcons;
		[SerializeField] private SpriteByRarity[] _iconsByRarity;
		[SerializeField] private ResourceLabelWidget _waterCost;
		[SerializeField] private ResourceLabelWidget _waterReward;

		public void UpdateView(ZombiesWarCharacterStaticModel characterTemplate)
		{

			// The sprite is looked up once and shared by every face icon.
			var faceIconSprite = _assetProvider.ProvideResourceByName<Sprite>(characterTemplate.id);
			foreach (var faceIcon in _faceIcons)
			{
				faceIcon.sprite = faceIconSprite;
			}

			foreach (var iconByRarity in _iconsByRarity)
			{
				iconByRarity.Set(characterTemplate.Rarity);
			}

			// Both labels are optional; when present, they get their value even when hidden for a
			// zero amount.
			if (_waterCost != null)
			{
				_waterCost.gameObject.SetActive(characterTemplate.WaterCost > 0);
				_waterCost.Set(characterTemplate.WaterCost, EResource.Water, ResourceLabelWidget.EMode.Cost);
			}

			if (_waterReward != null)
			{
				_waterReward.gameObject.SetActive(characterTemplate.WaterReward > 0);
				_waterReward.Set(characterTemplate.WaterReward, EResource.Water, ResourceLabelWidget.EMode.Reward);
			}
		}

		/// <summary>
		/// Applies the same material to every face icon and rarity icon.
		/// </summary>
		public void SetCardMaterial(Material material)
		{
			foreach (var faceIcon in _faceIcons)
			{
				faceIcon.material = material;
			}

			foreach (var iconByRarity in _iconsByRarity)
			{
				iconByRarity.SetMaterial(material);
			}
		}

	}
}
