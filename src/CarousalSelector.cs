/*
 * Runs a horizontal swipe carousel of images. Rebuild collects the ScrollWindow's nested
 * RectTransforms as items and spaces them one window width plus spaceBetweenProfileImages apart.
 * Update, each frame, eases screenPosition toward -lerpPage after every lerptimer reset and
 * follows a held mouse drag. It hands drags past swipeThrustHold to OnSwipeComplete, then lays
 * out, scales and fades every item. pageCount and side together name the selection: the selected
 * index is pageCount on the left side and pageCount - 1 on the right.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
	public class CarousalSelector : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public bool startWelcomeScreen = false;
		public RectTransform[] introImages;
		public float selectedSize = 1f;
		public float unselectedSize = 0.5f;
		public float unselectedFadeValue = 0.5f;
		public float selectionGrowSpeed = 5f;

		//Movement variables.
		public GameObject ScrollWindow;
		public GameObject ScrollParentWindow;

		public Vector3 offsetPositionRightOfSelection = Vector3.zero;
		public Vector3 offsetPositionLeftOfSelection = Vector3.zero;
		public Vector3 offestPositionExtra = Vector3.zero;


		private float wide;
		private float mousePositionStartX;
		private float mousePositionEndX;
		private float dragAmount;
		private float screenPosition; // Used for dragging the menu around
		private float LastScreenPosition;
		/// <summary>
		/// Seconds since the last page change or snap-back; easing toward lerpPage runs only while
		/// this is below 0.333.
		/// </summary>
		private float lerptimer;
		private float lerpPage;
		public int pageCount = 1;
		public string side = "";
		private bool canSwipe;
		/// <summary>
		/// Drag distance in pixels that counts as a swipe; MoveLeft and MoveRight simulate a drag
		/// of twice this value.
		/// </summary>
		public int swipeThrustHold = 30;
		public int spaceBetweenProfileImages = 30;
		public string selectedImage;
		private int selectedImagePosition;

		void Start()
		{
			Rebuild();

		}
		private void Rebuild()
		{
			RectTransform[] introImagesAndScrollBG = ScrollWindow.GetComponentsInChildren<RectTransform>();

			// GetComponentsInChildren includes the window's own RectTransform, taken to be entry 0
			// and skipped; every other nested RectTransform becomes an item.
			introImages = new RectTransform[ introImagesAndScrollBG.Length - 1 ];
			for( int i = 0; i < introImages.Length; i++ )
			{
				introImages[ i ] = introImagesAndScrollBG[ i + 1 ];
			}

			wide = ScrollWindow.GetComponent<RectTransform>().rect.width;

			// Item 0 keeps its position, and item i starts i steps along: for a 400-wide window
			// and spacing 30, item 2 is at 860.
			for( int i = 1; i < introImages.Length; i++ )
			{
				introImages[ i ].anchoredPosition = new Vector2( ( wide + spaceBetweenProfileImages ) * i, 0 );
			}

			pageCount = 0;
			dragAmount = 0;
			// With dragAmount 0, OnSwipeComplete only records the current scroll position, and
			// pageCount 0 on the left side selects item 0.
			OnSwipeComplete();
			side = "left";
		}

		public void AddItemToCarousal( GameObject go )
		{
			go.transform.SetParent( ScrollWindow.transform );
			Rebuild();
		}

		public virtual void UpdateSelection()
		{
			int position = pageCount;

			if( side == "right" )
			{
				position = pageCount - 1;
			}

			selectedImagePosition = position;
			// The selected item needs an Image with a sprite; selectedImagePosition also decides
			// the left and right offsets in Update.
			Image image = introImages[ position ].GetComponent<Image>();

			selectedImage = image.sprite.name;
		}

		public void MoveRight()
		{
			MasterAudioObjectController.PlaySound("ClickBSoft");
			// A negative drag advances to the next item and a positive one goes back; doubling the
			// threshold makes the next Update treat it as a swipe.
			dragAmount = -1 * swipeThrustHold * 2;
			canSwipe = true;
		}

		public void MoveLeft()
		{
			MasterAudioObjectController.PlaySound("ClickBSoft");
			dragAmount = ( 1 * swipeThrustHold ) * 2;
			canSwipe = true;
		}

		public void OnBeginDrag( PointerEventData eventData )
		{
			canSwipe = true;
			mousePositionStartX = Input.mousePosition.x;
		}

		public void OnDrag( PointerEventData eventData )
		{

		}

		public void Update()
		{
			lerptimer += Time.deltaTime;

			if( lerptimer < .333 )
			{
				// t = lerptimer * 3 reaches 1 at a third of a second, and because
				// LastScreenPosition is fed back each frame, the remaining gap to -lerpPage
				// shrinks faster frame by frame.
				screenPosition = Mathf.Lerp( LastScreenPosition, lerpPage * -1, lerptimer * 3 );
				LastScreenPosition = screenPosition;
			}

			if( Input.GetMouseButton( 0 ) && canSwipe )
			{
				//Keep Track of mouse
				mousePositionEndX = Input.mousePosition.x;
				// While the button is held after a drag began, items follow the pointer's offset
				// from where the drag started.
				dragAmount = mousePositionEndX - mousePositionStartX;

				//move the selections
				screenPosition = LastScreenPosition + dragAmount;

			}

			if( Mathf.Abs( dragAmount ) > swipeThrustHold && canSwipe )
			{
				canSwipe = false;
				LastScreenPosition = screenPosition;
				// When pageCount equals the item count and the drag is negative, the list only
				// eases back instead of advancing.
				if( pageCount < introImages.Length )
				{
					OnSwipeComplete();
				}
				else if( pageCount == introImages.Length && dragAmount < 0f )
				{
					lerptimer = 0;
				}
				else if( pageCount == introImages.Length && dragAmount > 0f )
				{
					OnSwipeComplete();
				}
			}

			for( int i = 0; i < introImages.Length; i++ )
			{
				Vector3 vector = Vector3.zero;

				if( i > selectedImagePosition )
				{
					vector = offsetPositionRightOfSelection;
				}
				else if( i < selectedImagePosition )
				{
					vector = offsetPositionLeftOfSelection;
				}

				// Example: wide 400, spacing 30 and screenPosition -430 place item 1 at x 0 plus
				// its offset, and item 0 at -430 plus the left offset.
				introImages[ i ].anchoredPosition = new Vector2( screenPosition + ( ( wide + spaceBetweenProfileImages ) * i + vector.x ), vector.y );

				// The selected item grows toward selectedSize and turns opaque, while the rest
				// shrink toward unselectedSize and fade to unselectedFadeValue, each by a Lerp
				// factor of deltaTime * selectionGrowSpeed.
				if( side == "right" )
				{
					if( i == pageCount - 1 )
					{
						introImages[ i ].localScale = Vector3.Lerp( introImages[ i ].localScale, new Vector3( selectedSize, selectedSize, selectedSize ), Time.deltaTime * selectionGrowSpeed );

						Color color = introImages[ i ].GetComponent<Image>().color;
						introImages[ i ].GetComponent<Image>().color = new Color( color.r, color.g, color.b, 1 );
					}
					else
					{
						introImages[ i ].localScale = Vector3.Lerp( introImages[ i ].localScale, new Vector3( unselectedSize, unselectedSize, unselectedSize ), Time.deltaTime * selectionGrowSpeed );

						Color color = introImages[ i ].GetComponent<Image>().color;
						introImages[ i ].GetComponent<Image>().color = new Color( color.r, color.g, color.b, unselectedFadeValue );
					}
				}
				else
				{
					if( i == pageCount )
					{
						introImages[ i ].localScale = Vector3.Lerp( introImages[ i ].localScale, new Vector3( selectedSize, selectedSize, selectedSize ), Time.deltaTime * selectionGrowSpeed );

						Color color = introImages[ i ].GetComponent<Image>().color;
						introImages[ i ].GetComponent<Image>().color = new Color( color.r, color.g, color.b, 1 );
					}
					else
					{
						introImages[ i ].localScale = Vector3.Lerp( introImages[ i ].localScale, new Vector3( unselectedSize, unselectedSize, unselectedSize ), Time.deltaTime * selectionGrowSpeed );

						Color color = introImages[ i ].GetComponent<Image>().color;
						introImages[ i ].GetComponent<Image>().color = new Color( color.r, color.g, color.b, unselectedFadeValue );
					}
				}
			}
		}


		public void OnEndDrag( PointerEventData eventData )
		{
			// A drag too short to be a swipe restarts easing, which pulls the items back to the
			// current page.
			if( Mathf.Abs( dragAmount ) < swipeThrustHold )
			{
				lerptimer = 0;
			}
		}

		private void OnSwipeComplete()
		{
			LastScreenPosition = screenPosition;
			// Going back, for example from side right with pageCount 2 (item 1 selected):
			// pageCount drops twice to 0 and side becomes left, so item 0 is selected and lerpPage
			// is 0.
			if( dragAmount > 0 )
			{
				if( Mathf.Abs( dragAmount ) > swipeThrustHold )
				{
					if( pageCount == 0 )
					{
						lerptimer = 0;
						lerpPage = 0;
						return;
					}

					if( side == "right" )
					{
						pageCount--;
					}

					side = "left";
					pageCount--;
					lerptimer = 0;
					if( pageCount < 0 )
					{
						pageCount = 0;
					}
					lerpPage = ( wide + spaceBetweenProfileImages ) * pageCount;

					UpdateSelection();
				}
				else
				{
					lerptimer = 0;
				}
			}
			else if( dragAmount < 0 )
			{
				if( Mathf.Abs( dragAmount ) > swipeThrustHold )
				{

					if( pageCount == introImages.Length )
					{
						lerptimer = 0;
						lerpPage = ( wide + spaceBetweenProfileImages ) * introImages.Length - 1;
						return;
					}

					// On the left side at the last item there is nowhere to advance, so the list
					// only eases back.
					if( side == "left" && pageCount == introImages.Length - 1 )
					{
						lerptimer = 0;
						return;
					}

					// Going forward, for example from side left with pageCount 0: pageCount
					// becomes 1, lerpPage is set from that 1 (430 for a 430 step), then pageCount
					// becomes 2 on the right side, selecting item 1.
					if( side == "left" )
					{
						pageCount++;
					}
					side = "right";
					lerptimer = 0;
					lerpPage = ( wide + spaceBetweenProfileImages ) * pageCount;
					pageCount++;

					UpdateSelection();

				}
				else
				{
					lerptimer = 0;
				}
			}
		}
	}
}
