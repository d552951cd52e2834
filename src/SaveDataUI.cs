/*
 * Listens for save and purchase events and shows matching modals. Find, create and promo modals
 * are instantiated hidden in Awake under parent, and their handlers only activate them. The buy
 * modal is created on the first ShowBuyModalEvent and kept after that. Listeners exist only while
 * this component is enabled.
 */
using System.Collections.Generic;
using GameEvents;
using UnityEngine;
using static GameEvents.Events;

public class SaveDataUI : MonoBehaviour
{
	[SerializeField] private GameObject findModalPrefab;
	[SerializeField] private GameObject createModalPrefab;
	[SerializeField] private GameObject buyModalPrefab;
	[SerializeField] private GameObject[] promoModalPrefas;
	[SerializeField] private Transform parent;
	private GameObject findModal;
	private GameObject createModal;
	private GameObject buyModal;
	private List<PromoUI> promoModals;

	private void Awake()
	{
		// Falls back to this object's own transform when no container is assigned.
		if (parent == null)
		{
			parent = transform;
		}

		if (findModalPrefab)
		{
			findModal = findModalPrefab.InstantiatePrefab(parent);
			findModal.SetActive(false);
		}
		if (createModalPrefab)
		{
			createModal = createModalPrefab.InstantiatePrefab(parent);
			createModal.SetActive(false);
		}
		// promoModals stays null when no promo prefabs are set, and onShowPromo checks for that.
		if (promoModalPrefas != null && promoModalPrefas.Length > 0)
		{
			promoModals = new List<PromoUI>();
			foreach (var prefab in promoModalPrefas)
			{
				var go = prefab.InstantiatePrefab(parent);
				promoModals.Add(go.GetComponent<PromoUI>());
				go.SetActive(false);
			}
		}
	}

	private void OnEnable()
	{
		instance.AddListener<FindSaveDataEvent>(onFindSave);
		instance.AddListener<CreateSaveDataEvent>(onCreateSave);
		instance.AddListener<SceneStartEvent>(onSceneStart);
		instance.AddListener<ShowPromoModalEvent>(onShowPromo);
		instance.AddListener<ShowBuyModalEvent>(onShowBuy);
	}

	private void OnDisable()
	{
		instance.RemoveListener<FindSaveDataEvent>(onFindSave);
		instance.RemoveListener<CreateSaveDataEvent>(onCreateSave);
		instance.RemoveListener<SceneStartEvent>(onSceneStart);
		instance.RemoveListener<ShowPromoModalEvent>(onShowPromo);
		instance.RemoveListener<ShowBuyModalEvent>(onShowBuy);
	}

	private void onSceneStart(SceneStartEvent e)
	{
		if (GameManager.IsBaseScene)
		{

		}
	}

	/// <summary>
	/// Activates only the first promo whose Type matches the event. If none match, nothing is
	/// shown.
	/// </summary>
	private void onShowPromo(ShowPromoModalEvent e)
	{
		if (promoModals == null)
		{
			return;
		}

		foreach(var promo in promoModals)
		{
			if(promo.Type == e.PromoType)
			{
				promo.gameObject.SetActive(true);
				break;
			}
		}
	}

	private void onShowBuy(ShowBuyModalEvent e)
	{
		// A later event finds buyModal already set and creates nothing more.
		if (!buyModal)
		{
			buyModal = buyModalPrefab.InstantiatePrefab(parent);
		}
	}

	private void onFindSave(FindSaveDataEvent e)
	{
		if (findModal)
		{
			findModal.SetActive(true);
		}
	}

	private void onCreateSave(CreateSaveDataEvent e)
	{
		if (createModal)
		{
			createModal.SetActive(true);
		}
	}
}
