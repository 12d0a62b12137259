/*
 * Turns mouse and touch input on the farm scene into game actions: taps select objects and open
 * their menus, drags pan the camera, holding on an object starts moving it, and seed items or wild
 * animals can be dragged onto targets. Update runs every frame as a state machine over shared
 * fields (mouseButtonDown, movement, fWaitForMove, draggingWildAnimal). A tap reaches
 * GetCurrentTarget, which raycasts, picks the object and calls ChangeCurrentTarget before
 * doShowMenu and showItemMenu, because showItemMenu reads currentTargetEntity. closeAllInterfaces
 * hides every window and ends with Enable, which turns control back on only when no window is
 * open.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class Control : MonoBehaviour
{
    /// <summary>
    /// Hold-to-move timing: the bar appears once fWaitForMove passes whaitWhaitForMove and fills
    /// over waitForMove seconds. Moving starts at sumWhait, which is 0.3 + 0.6 = 0.9.
    /// </summary>
    private const float waitForMove                     = 0.6f;
    private const float whaitWhaitForMove               = 0.3f;
    private const float sumWhait                        = whaitWhaitForMove + waitForMove;
    
    /// <summary>
    /// Raycast layers. GetCurrentTarget tries childClickableMask, then clickableMask, then
    /// groundMask, so child objects win over their parents and over the ground.
    /// </summary>
    public LayerMask childClickableMask;
    public LayerMask clickableMask;
    public LayerMask groundMask;
    public LayerMask moveMask;
    public LayerMask catchMask;
    public LayerMask affectMask;

    public static GameObject    character;
    public static CharacterControl characterManager;
    public static bool      enableControl;
    public static GameObject     currentTarget;
    public static EntityBase    currentTargetEntity;

    public static bool enableTargetChange = true;

    /// <summary>
    /// Summed pointer travel in pixels below which a press counts as a tap. Above it, the press
    /// becomes a camera pan or a drag.
    /// </summary>
    public static int maxClickDistance = 40;

    /// <summary>
    /// Animal taken from a growing animal dock at the start of a press. affectingEntity is the last
    /// valid target highlighted while it is dragged. Both are cleared on release.
    /// </summary>
    private EntityWildAnimal draggingWildAnimal = null;
    private EntityBase affectingEntity = null;
    
    public static Control instance;
    public static IsoCameraZoom zoom;

    private bool mouseButtonDown = false;
    /// <summary>
    /// Sum of the per-frame |dx|+|dy| pointer travel since the press began. Code sets it to 255 so
    /// that the coming release can never count as a tap.
    /// </summary>
    private float movement = 0;
    private Vector3 exMousePosition;
    private bool menuOpened = false;
    public GameObject plantMenu;
    public TaskMenu taskMenu;
    public AnimalHelp animalHelp;
    public AnimalHint animalHint;

    [NonSerialized]
    public GardenBedItem activeItem = null;

    private void	Awake()
    {
        instance = this;
        zoom = Camera.main.GetComponent<IsoCameraZoom>();
        // Camera-arrival events from IsoCameraMove are routed to camAtPos for the lifetime of this
        // component.
        IsoCameraMove.cameraAtPosition += new CameraAtPos(camAtPos);
    }

    /// <summary>
    /// Control turns on only if training allows it. Even then, zoom and enableControl stay off
    /// while any window is open. The timer bar does not count, because outerClick is true. Press
    /// state is reset and exMousePosition is resynced so the next frame does not measure a jump as
    /// movement.
    /// </summary>
    public static void    Enable()
    {
        if (Traning.isEnabled(EnableAction.CONTROL))
        {
            zoom.enabled = enableControl = !instance.anyWindowOpened(true);
            instance.mouseButtonDown = false;

            instance.fWaitForMove = -1;

            instance.exMousePosition = Input.mousePosition;
            instance.movement = 0;
        }
    }

    public static void    Disable()
    {
        zoom.enabled = enableControl = false;
    }

    /// <summary>
    /// The profile is saved on both pause and resume. On resume only (pauseStatus false), the daily
    /// bonus window is offered.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
	    if(Profile.Loaded)
		{
    	    Profile.instance.saveNow(true, false, "applicationPause");
		    if(!pauseStatus)
            {
	            GUID.instance.showDailyBonusWindow();
            }
	    }
    }

    private void    Update()
    {
        if(preloader.instance==null || !Profile.Loaded)
			return;
	    // Escape first closes open windows. During training, or with nothing open, it saves and
	    // quits instead.
	    if(Input.GetKeyDown(KeyCode.Escape))
	    {
			if(anyWindowOpened(false) && !Traning.Active)
			{
                closeAllInterfaces();
			}else{
				Profile.instance.saveNow(true, false, "save before quit");
				
				Application.Quit();
			}
	    }

        // check click
		if(activeItem)
		{
			activeItem.UpdatePosition();
            if(currentTargetEntity.WhoAmI==EntityTypes.FACTORY)
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 100f, catchMask) || Physics.Raycast(ray, out hit, 100f, clickableMask))
            {
                EntityBase plant = hit.collider.gameObject.GetComponent<EntityBase>();
                if(plant!=null)
                {
                    // An item bound to one object (myItem) acts only on that object and is unbound
                    // after its first use. Unbound items act on any entity whose type equals
                    // whoItem.
                    if(activeItem.myItem!=null)
                    {
                        if(activeItem.myItem != plant.gameObject)
                            return;
                        activeItem.myItem = null;
                        GUID.SeedMenu.CheckDrag();
                    }
                    else if(plant.WhoAmI != activeItem.whoItem)
                        return;
                        
                    PlaintState state = plant.ActionState();
                    // Sowing needs an empty plot and an item meant for the empty state. Harvesting
                    // needs a ready plot, an item for the ready state, and a matching icon.
                    if(state == PlaintState.NONE && activeItem.useInState == state)
                    {
                        plant.setJob(activeItem.sowName);
                        Traning.changeState(EnableAction.ENTITY_PLANT, null);
                        return;
                    }
                    else if(state == PlaintState.READY && activeItem.useInState == state && plant.checkIcon(activeItem.icon.spriteName))
                    {
                        if(plant.IsReadyForDrop(DropType.FIELD))
                        {
                            plant.harvest();
                        }
                        else
                            Debug.Log("not ready");
                        return;
                    }
                }
            }
        }

        // Releasing while in move mode ends the move. It confirms the move, or cancels it if the
        // object overlaps something.
        if(Input.GetMouseButtonUp(0) && currentTargetEntity!=null && ControlMoveTarget.enable)
        {
            if(currentTargetEntity.collided())
            {
                ControlMoveTarget.OnCancelButton();
            }else{
                ControlMoveTarget.OnConfirmButton();            
            }
            return;
        }

        // A second finger cancels the press. movement = 255 stops the release from being taken as
        // a tap, and fWaitForMove = -1 stops the hold timer.
        if(Input.touchCount>1)
        {
	        mouseButtonDown = false;
            exMousePosition = Input.mousePosition; 
	        movement = 255;
            fWaitForMove = -1;
        }

        // With control off (a window open or training), only taps are handled. A hidden-object hit
        // takes priority; otherwise the tap goes through GetCurrentTarget, which asks training for
        // permission.
        if(!enableControl)
		{
            GUIClick = false;
			if(Input.GetMouseButtonUp(0))
            {
                if(HiddenObjectProcessor.hit())
                {
                    Traning.changeState(EnableAction.HIDDEN_HIT);
                }else{
                    GetCurrentTarget(true, false);                    
                }                
            }
            return;
	    }

	    // A non-zero hotControl means an immediate-mode GUI control owns the mouse, so world input
	    // is skipped.
	    if(GUIUtility.hotControl!=0)
	    {
	        return;
	    }
	    
        if(Input.GetMouseButtonDown(0))
	    {
            exMousePosition = Input.mousePosition;
            
            mouseButtonDown = true;
            // The hold timer starts at 0.1 rather than 0, so the bar shows after about 0.2 s of
            // holding and moving starts after about 0.8 s.
            if(!menuOpened)
    	        fWaitForMove = 0.1f;
	    }

		if (mouseButtonDown)
		{
            // Travel is added every frame against the previous frame's position (updated at the
            // end of this block). For example, moving 10 px right and then 35 px up gives 45,
            // which is past the 40 limit.
            movement += Mathf.Abs(exMousePosition.x - Input.mousePosition.x) + Mathf.Abs(exMousePosition.y - Input.mousePosition.y);
		    if(movement>maxClickDistance && !menuOpened && !GUIClick)
		    {
		        // A plain drag pans the camera against the pointer. While an animal is dragged,
		        // the pan has the opposite sign so the view follows the pointer.
		        if(draggingWildAnimal==null)
                    IsoCameraMove.moveBy(exMousePosition.x - Input.mousePosition.x, exMousePosition.y - Input.mousePosition.y);
		        else
                {
                    draggingWildAnimal.dragging = true;
                    IsoCameraMove.moveBy(Input.mousePosition.x - exMousePosition.x, Input.mousePosition.y - exMousePosition.y);
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if(Physics.Raycast(ray, out hit, 1000f, affectMask))
                    {
                        EntityBase entity = hit.collider.gameObject.GetComponent<EntityBase>();
                        if(entity!=null)
                        {
                            // A target is valid only if its type equals the animal's
                            // affectingEntity and it accepts the animal's action. It is
                            // highlighted only when it changes, so the bounce does not restart
                            // every frame.
                            if(entity.WhoAmI == draggingWildAnimal.affectingEntity && entity.canAffect(draggingWildAnimal.affectingAction))
                            {
                                if(entity != affectingEntity)
                                {
                                    affectingEntity = entity;
                                    showSelection(entity.gameObject);
                                }
                            }
                        }
                    }
                }
                // Any real drag cancels hold-to-move.
                fWaitForMove = -1;
            }
		    else
		    {
                if(draggingWildAnimal==null)
                {
    		        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    // An animal drag can begin only while the pointer is still within tap distance
                    // and lies over an animal dock in the GROW state. The dock's first animal is
                    // the one taken.
                    if(Physics.Raycast(ray, out hit, 100f, childClickableMask))
		            {
                        EntityAnimalDock dock = hit.collider.gameObject.GetComponent<EntityAnimalDock>();
                        if(dock!=null && dock.ActionState()== PlaintState.GROW)
                        {
                            draggingWildAnimal = dock.animals[0];
                        }
                    }
                }
		    }
		    
            exMousePosition = Input.mousePosition;
        }

        if(Profile.MyFarm)
        {
            // Hold-to-move runs only on the player's own farm. The timer pauses while GUIClick is
            // set.
            if (fWaitForMove > 0)
            {
                if (!GUIClick)
                {
                    fWaitForMove += Time.deltaTime;
                }

                // Once the hold passes 0.9 s, the press is used up (movement 255, button released)
                // and the object under the pointer is picked in move mode without opening a menu.
                if (fWaitForMove > sumWhait)
                {
                    fWaitForMove = -1;
                    DragRotateBar.instance.HideArrows();
                    movement = 255;
                    mouseButtonDown = false;

                    closeAllInterfaces();
                    GetCurrentTarget(false, true);
                }
                else if (fWaitForMove > whaitWhaitForMove)
                {
	                if(DragRotateBar.instance.isEnabled)
	                {
    					// The bar fills linearly. For example, fWaitForMove 0.6 gives (0.6 - 0.3)
    					// / 0.6 = 0.5.
    					DragRotateBar.instance.progress = (fWaitForMove - whaitWhaitForMove) / waitForMove;
	                }else{
	                	DragRotateBar.instance.Enabled(true);
	                	DragRotateBar.instance.SetCoord(Input.mousePosition);
	                }
                }
            }
            else
            {
                DragRotateBar.instance.Enabled(false);
            }
        }

	    if(Input.GetMouseButtonUp(0))
		{
			if(mouseButtonDown)
			{
				// A release is a tap only if travel stayed under maxClickDistance, no GUI element
				// took the click, and no hidden object was hit. A tap while windows are open only
				// closes them.
				if(movement < maxClickDistance &&!GUIClick && !HiddenObjectProcessor.hit())
				{
                    if(anyWindowOpened(false))
                    {
						closeAllInterfaces();
                    }
                    else
                    {
					    GetCurrentTarget(true, false);                    
                    }
				}
                fWaitForMove = -1;
                mouseButtonDown = false;
				movement = 0;
			}
            // Dropping an animal applies it to the last highlighted valid target, if there is one.
            // A release elsewhere just ends the drag.
            if(draggingWildAnimal!=null)
            {
                if(affectingEntity!=null)
                {
                    draggingWildAnimal.Affect(affectingEntity);
                }
                draggingWildAnimal.dragging = false;
                draggingWildAnimal = null;
            }
            GUIClick = false;
            affectingEntity = null;
		}
    }

    /// <summary>
    /// Opens the menu for currentTarget, so ChangeCurrentTarget must have been called first. When
    /// control is on, other windows are closed first.
    /// </summary>
    public void doShowMenu()
    {
        if(enableControl)
        {
            closeAllInterfaces();
        }
        showItemMenu();
    }

    private void    camAtPos(GameObject go, bool needShowMenu, bool pMoving)
    {
    }

    private void    showSelection(GameObject pGo)
    {
        // Bounces the object to a slightly larger scale and back: two 0.15 s yoyo loops. When it
        // finishes, the collider is re-enabled. GetCurrentTarget disables that collider just
        // before calling this.
        HOTween.To(pGo.transform, 0.15f, new TweenParms().Prop("localScale", new Vector3(1.1f, 1.05f, 1.1f)).Ease(EaseType.EaseOutBack).Loops(2, LoopType.YoyoInverse).OnComplete(() =>
                {
                    pGo.GetComponent<Collider>().enabled = true;
                }));
    }

    /// <summary>
    /// Cleared before doShowMenu in GetCurrentTarget. If it is set during that call, the camera is
    /// not moved to the target.
    /// </summary>
    public static bool flag = false;

    public static bool GUIClick = false;

    /// <summary>
    /// Picks the object under the pointer and acts on it. needShowMenu asks for a menu; pMoving
    /// asks for move mode from a long press. Returns true when the click was handled. It returns
    /// false when training blocks it, when an unmovable object is chosen for moving, or when
    /// nothing is hit.
    /// </summary>
    public bool GetCurrentTarget(bool needShowMenu, bool pMoving)
    {
    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if(enableControl)
        {
            closeAllInterfaces(); // child buttons clicking can skip some timing
        }
        RaycastHit  hit;
        if(Physics.Raycast(ray, out hit, 100f, childClickableMask) || Physics.Raycast(ray, out hit, 100f, clickableMask) || Physics.Raycast(ray, out hit, 100f, groundMask))
        {
            GameObject  ii = hit.collider.gameObject;
            EntityBase  tt = ii.GetComponent<EntityBase>();
            closedTerrain cl = ii.GetComponent<closedTerrain>();
			chestObject chest = ii.GetComponent<chestObject>();
            
            // With control off, training decides whether this object may be targeted. A refusal
            // ends the call without any effect.
            if(!enableControl)
            {
                if(!Traning.changeState(EnableAction.ENTITY_GET_TARGET, ii))
                {
                    return false;
                }
            }
            
            // Apart from closed terrain and sections, the hit object's collider is turned off and
            // it bounces. ChangeCurrentTarget or the bounce's completion turns the collider back
            // on.
            if(cl==null && ii.GetComponent<Section>()==null)
            {
                ii.GetComponent<Collider>().enabled = false;
                if(tt!=null)
                    tt.collController = 3;
                showSelection(ii);
            }

            if(pMoving && tt!=null && tt.movable==false)
            {
                ChangeCurrentTarget(null);
                return false;
            }
            // On another player's farm, only chests and objects with an active clickMe respond.
            // Only the chest case selects the object and moves the camera.
            if(!Profile.MyFarm)
            {
                if(chest!=null)
                {
                    ChangeCurrentTarget(ii);
                    Chestprocessor.instance.clickChest(chest);
                    IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                }else
                    if(tt!=null && tt.clickMe!=null && tt.clickMe.gameObject.activeSelf)
                    {
                        tt.clickMe.go(tt);
                    }
            }
            else
            {

                DeskBuilding db = ii.GetComponent<DeskBuilding>();
                if (db)
                {
                    GUID.instance.OpenBoard();
                    return true;
                }
                Section s = ii.GetComponent<Section>();
                if(s!=null)
                {
                    return s.OnClick();
                }

                if(chest!=null)
                {
                    Chestprocessor.instance.clickChest(chest);
                }else
                    if(tt)
                    {
                        if(tt.WhoAmI == EntityTypes.MAILBOX)
                        {

                            
                            GUID.instance.showPresents();
                             IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                            return true;
                        }
                        else if(tt.WhoAmI == EntityTypes.CAR)
                        {
                            GUID.instance.Car.OnClick();
                            return true;                         
                        }
                        else if(tt.WhoAmI == EntityTypes.MOB)
                        {
	                        // A mob opens its quest only in the EMPTY state, but the click is
	                        // reported as handled in every state.
	                        if(tt.ActionState() == PlaintState.EMPTY) // show mob quest
							{
								GUID.instance.showMobQuest(tt);
                                 IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                             
							}
							return true;
                        }
                        else
                        if(pMoving==true)
                        {
                            ChangeCurrentTarget(ii);
							ControlMoveTarget.Enable(false);
                        }else{
                        // These entity types handle clicks themselves and are not made the current
                        // target.
                        if(	tt.WhoAmI == EntityTypes.FRUIT_TREE ||
                            tt.WhoAmI == EntityTypes.PADDOCK ||
                            tt.WhoAmI == EntityTypes.WILD_DOCK ||
                            tt.WhoAmI == EntityTypes.FLOWER_BUSH)
                        {
                            tt.OnClick();

                            IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                            
                            return true;
                        }

                            ChangeCurrentTarget(ii);

                            // Objects ready to drop onto the table are harvested straight away
                            // instead of opening a menu.
                            if(tt.IsReadyForDrop(DropType.TABLE))
                            {
                                tt.harvest();
                            }else{
                                flag = false;
                                if(needShowMenu)
                                {
                                    doShowMenu();
                                }else
                                    Debug.Log("no menu");
                                if(flag)
                                {
                                    flag = false;
                                }else
                                    IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                            }
                            return true;
                        }
                    }
                    else
                    {
                        // A ground hit on locked terrain offers the unlock window. Any other
                        // ground hit clears the selection.
                        if(cl!=null && cl.terrainEnabled==false)
                        {
                            GUID.instance.showTerrainWindow(cl);
                             IsoCameraMove.SetTarget(tt?tt.texturedObject:ii, needShowMenu, pMoving);
                            return true;
                        }
                        
                        ChangeCurrentTarget(null);
                    }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Called with an entity whose state changed. The task menu is rebuilt only when it is open for
    /// that same entity.
    /// </summary>
    public void updateState(EntityBase es)
    {
        if(menuOpened && currentTarget == es.gameObject && taskMenu.gameObject.activeSelf)
        {
            taskMenu.init(es, false);
        }
    }

    private float fWaitForMove          = -1;
    
    /// <summary>
    /// When the pointer leaves the menu for a factory or wild dock with an item bound to an object,
    /// that object's job is set and its task menu is refreshed. For other targets, everything
    /// closes unless training consumes the event.
    /// </summary>
    public void leaveMenu()
    {
        if(currentTargetEntity.WhoAmI == EntityTypes.FACTORY || currentTargetEntity.WhoAmI == EntityTypes.WILD_DOCK)
        {
            if(activeItem!=null && activeItem.myItem)
            {
                EntityBase ent = activeItem.myItem.GetComponent<EntityBase>();
                if(ent != null)
                {
                    ent.setJob(activeItem.sowName);
                    taskMenu.init(ent, true);
                    Traning.changeState(EnableAction.MENU_LEAVE_ACTIVE);
                }
            }
            fWaitForMove = -1;
            mouseButtonDown = false;
            movement = 0;
        }
        else
        {
            if(!Traning.changeState(EnableAction.MENU_LEAVE_EMPTY))
            {
                closeAllInterfaces();
                instance.ChangeCurrentTarget(null);
            }
        }
    }
    
    /// <summary>
    /// outerClick true leaves out the timer bar, so Enable can turn control on while only the timer
    /// bar is showing. Returns on the first visible window found.
    /// </summary>
    public bool anyWindowOpened(bool outerClick = false)
    {
        if(plantMenu && plantMenu.activeSelf)
            return true;
        if(taskMenu && taskMenu.gameObject.activeSelf)
            return true;
        if(!outerClick && timerBar!=null && timerBar.gameObject.activeSelf)
            return true;
        if(animalHelp.gameObject.activeSelf)
            return true;
        if(animalHint.gameObject.activeSelf)
            return true;
        if(Store.instance && Store.instance.visible)
            return true;
        if(StoreInc.instance && StoreInc.instance.visible)
            return true;
        if (GUID.instance.blackScreen)
            return true;
        if (Board.instance && Board.instance.visible)
            return true;
		if(QuestWindow.instance!=null && QuestWindow.instance.visible)
			return true;
        if(GUID.instance.buyTerrWND!=null && GUID.instance.buyTerrWND.visible)
            return true;
        if(GUID.instance.repairWindow!=null && GUID.instance.repairWindow.visible)
            return true;
        if(GUID.instance.townShopWindow!=null && GUID.instance.townShopWindow.visible)
            return true;
        if(GUID.instance.Bank!=null && GUID.instance.Bank.visible)
            return true;
        if(GUID.instance.friendsMenu!=null && GUID.instance.friendsMenu.visible)
            return true;
        if(GUID.instance.friendsWindow!=null && GUID.instance.friendsWindow.visible)
            return true;
        if(GUID.instance.storyWind!=null && GUID.instance.storyWind.visible)
            return true;
        if(GUID.instance.rateWnd!=null && GUID.instance.rateWnd.visible)
            return true;
        if(GUID.instance.casinoWindow!=null && GUID.instance.casinoWindow.visible)
            return true;
        if(GUID.instance.wharfWindow != null && GUID.instance.wharfWindow.visible)
            return true;
        if(GUID.instance.wharfRewardWindow != null && GUID.instance.wharfRewardWindow.visible)
            return true;
        if(GUID.instance.messageWindow != null && GUID.instance.messageWindow.visible)
            return true;
		if(Chestprocessor.windowVisible())
			return true;
		if(GUID.instance.presents!=null && GUID.instance.presents.visible)
			return true;

        if(GUID.instance.bonusWindow!=null && GUID.instance.bonusWindow.Visible)
            return true;

        if(SpecialOffer.offerVisible())
            return true;
        if(Friends.questWindowVisible())
            return true;
        return false;
    }

    /// <summary>
    /// Hides the dragged item, the menus and each visible window, then calls Enable. That call is
    /// what turns control back on after a window closes.
    /// </summary>
    public void closeAllInterfaces()
    {
        if(activeItem)
        {
            GUID.SeedMenu.visibleChilds(true);

            activeItem.Hide();
        }
        
        if(plantMenu)
        {
            plantMenu.SetActive(false);
        }
        if(taskMenu!=null && taskMenu.gameObject.activeSelf)
        {
            taskMenu.gameObject.SetActive(false);
        }
        if(timerBar)
        {
            timerBar.close();
        }
        if (GUID.Hint.visible)
            GUID.Hint.visible = false;
        menuOpened = false;
        if(animalHelp.gameObject.activeSelf)
        {
            animalHelp.Hide();
        }
        if(animalHint.gameObject.activeSelf)
        {
            animalHint.Hide();
        }
        if (Shop.instance && Shop.instance.visible)
            GUID.instance.CloseShop();
        if (Store.instance && Store.instance.visible)
            GUID.instance.ShowStore(false);
        if (StoreInc.instance && StoreInc.instance.visible)
            GUID.instance.HideStoreInc();
        if (Board.instance && Board.instance.visible)
            GUID.instance.CloseBoard();

        if (GUID.instance.blackScreen)
            GUID.instance.blackScreen = false;

		if(QuestWindow.instance!=null && QuestWindow.instance.visible)
			GUID.instance.hideMobQuest();
        if(GUID.instance.buyTerrWND!=null && GUID.instance.buyTerrWND.visible)
            GUID.instance.hideTerrainWindow(false);
        if(GUID.instance.repairWindow!=null && GUID.instance.repairWindow.visible)
            GUID.instance.repairWindow.visible = false;
        if(GUID.instance.townShopWindow!=null && GUID.instance.townShopWindow.visible)
            GUID.instance.townShopWindow.visible = false;
        if(GUID.instance.Bank!=null && GUID.instance.Bank.visible)
            GUID.instance.Bank.visible = false;
        if(GUID.instance.friendsMenu!=null && GUID.instance.friendsMenu.visible)
            GUID.instance.callFriends(false);
        if(GUID.instance.friendsWindow!=null && GUID.instance.friendsWindow.visible)
            GUID.instance.HideInviteFriends();
        if(GUID.instance.storyWind!=null && GUID.instance.storyWind.visible)
            GUID.instance.storyWind.visible = false;
        if(GUID.instance.rateWnd!=null && GUID.instance.rateWnd.visible)
            GUID.instance.hideRateWindow();
		if(Chestprocessor.windowVisible())
			Chestprocessor.hideWindow();
        if(GUID.instance.presents!=null && GUID.instance.presents.visible)
			GUID.instance.hidePresents();
        if(GUID.instance.bonusWindow!=null && GUID.instance.bonusWindow.Visible)
			GUID.instance.bonusWindow.Visible = false;
        if(GUID.instance.casinoWindow!=null && GUID.instance.casinoWindow.visible)
			GUID.instance.casinoWindow.visible = false;
        if(GUID.instance.wharfWindow!=null && GUID.instance.wharfWindow.visible)
			GUID.instance.wharfWindow.visible = false;
        if(GUID.instance.wharfRewardWindow!=null && GUID.instance.wharfRewardWindow.visible)
			GUID.instance.wharfRewardWindow.visible = false;
        if(GUID.instance.messageWindow!=null && GUID.instance.messageWindow.visible)
			GUID.instance.messageWindow.visible = false;
		if(SpecialOffer.offerVisible())
            SpecialOffer.hideOffer();
        if(Friends.questWindowVisible())
            Friends.instance.hideQuestWindow();

        Enable();
    }
    
    private void    showItemMenu()
    {
	    // menuOpened is reset here and set again only if the seed menu or task menu opens below.
	    // The checks run in order: storage, locked territory, buildings, mines, growing or broken
	    // objects, and finally the seed/task menu.
	    menuOpened = false;
        fWaitForMove = -1;

        if(currentTargetEntity.WhoAmI == EntityTypes.STORAGE)
        {
            GUID.instance.ShowStore(true);
            return;
        }

        // territory_id indexes enTerrs. A target on locked territory shows the unlock window
        // instead of its own menu.
        if(!Terrains.instance.enTerrs[currentTargetEntity.territory_id])
        {
            GUID.instance.showTerrainWindow(currentTargetEntity.territory_id);
            return;
        }

        if (currentTargetEntity.WhoAmI == EntityTypes.BUILDING || currentTargetEntity.WhoAmI == EntityTypes.THRONE)
        {
            currentTargetEntity.OnClick();
        }
        else if(currentTargetEntity.WhoAmI == EntityTypes.MINE)
        {
            // A mine that is neither broken, ready, nor growing also opens the repair window, but
            // in "mine" mode.
            if(currentTargetEntity.currentState.plaintState == PlaintState.BROKEN)
            {
                GUID.instance.showRepairWindow(currentTargetEntity, "repair");
            }else
                if(currentTargetEntity.currentState.plaintState == PlaintState.READY)
                {
                    if(currentTargetEntity.IsReadyForDrop(DropType.TABLE))
                    {
                        currentTargetEntity.OnClick();
                    }
                    Enable();
                }else
                    if(currentTargetEntity.currentState.plaintState == PlaintState.GROW)
                    {
                        NGUITools.SetActive(timerBar.gameObject, true);
                        timerBar.init(currentTargetEntity);
                        currentTargetEntity.OnClick();
                    }else
                        GUID.instance.showRepairWindow(currentTargetEntity, "mine");
        }
        else if(
            (currentTargetEntity.WhoAmI != EntityTypes.FACTORY && currentTargetEntity.WhoAmI != EntityTypes.WILD_DOCK &&
             currentTargetEntity.ActionState()==PlaintState.GROW)
                ||
                ((currentTargetEntity.WhoAmI == EntityTypes.FACTORY && currentTargetEntity.currentState.plaintState == PlaintState.BROKEN))
                            )
        {
            NGUITools.SetActive(timerBar.gameObject, true);
            timerBar.init(currentTargetEntity);
            currentTargetEntity.OnClick();
        }
        else
        {
            plantMenu.SetActive(true);
            if(currentTargetEntity.WhoAmI == EntityTypes.FACTORY)
            {
                taskMenu.gameObject.SetActive(true);
            }
            // A wild dock shows help while growing and a hint otherwise. When ready, it also shows
            // the timer bar.
            if(currentTargetEntity.WhoAmI == EntityTypes.WILD_DOCK)
            {
                PlaintState state = currentTargetEntity.ActionState();
                if(state == PlaintState.GROW)
                {
                    instance.animalHelp.Show(currentTargetEntity);
                }else
                {
                    if(state == PlaintState.READY)
                    {
                        NGUITools.SetActive(timerBar.gameObject, true);
                        timerBar.init(currentTargetEntity);
                    }
                    instance.animalHint.Show(currentTargetEntity);
                }
            }

            SeedMenuContainer   menu = plantMenu.GetComponent<SeedMenuContainer>();

            // If the seed menu has nothing to show, it is hidden again. In that case menuOpened
            // stays false unless the factory's task menu is open.
            if(menu.init(currentTarget))
                menuOpened = true;
            else
                plantMenu.SetActive(false);
            if(taskMenu.gameObject.activeSelf)
            {
                taskMenu.init(currentTargetEntity, true);
                menuOpened =  true;
            }
        }
    }

    /// <summary>
    /// Does nothing while enableTargetChange is false. Changing target also resets the press and
    /// hold state. The previous target's collider is re-enabled in case its selection bounce had
    /// not finished. A null target leaves currentTargetEntity unchanged.
    /// </summary>
    public void ChangeCurrentTarget(GameObject newTarget)
    {
        if(!enableTargetChange)
            return;

	    fWaitForMove = -1;
	    movement = 0;
		mouseButtonDown = false;
        if (currentTarget != null && currentTarget.collider != null && !currentTarget.collider.enabled)
        {
            currentTarget.collider.enabled = true;
        }
        currentTarget = newTarget;
        if (currentTarget)
            currentTargetEntity = currentTarget.GetComponent<EntityBase>();
    }

    /// <summary>
    /// Coroutine: after 0.25 s, it centres the camera on obj, selects it, and opens its menu.
    /// </summary>
    public IEnumerator delayChangeTarget(GameObject obj)
    {
        yield return new WaitForSeconds(0.25f);

        IsoCameraMove.SetTarget(obj, false, false);
        instance.ChangeCurrentTarget(obj);

        instance.doShowMenu();
    }

	public TimerBar timerBar;
}
