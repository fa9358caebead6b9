/*
 * Runs the prize wheel's on-screen cycle, with all steps sharing state through instance fields
 * across the partial class. TouchStart is allowed once per finished ad via UnityAdsResult and
 * calls CreateTarget, which draws one candidate per piece group from the loaded list, lays out
 * slots from cumulative fractions and drops everything in with FallTween; when the last tween
 * ends, rouletteOkFlag enables the start button. CatStart picks a prize sector and stop angle,
 * then Update spins and slows the board, highlights the slot under the pointer, flicks the finger
 * and calls EnterItem on stopping. GetItem grants the reward from either EnterItem or EndFinish
 * depending on category, and Update also drives the cooldown button and the diamond skip price
 * that ClickOk charges.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public partial class RouletteManager : MonoBehaviour {

	/// <summary>
	/// ルーレットボタンを表示できるか
	/// </summary>
	public static bool RouletteVideoActive(){
		// Returning false before save data exists keeps the checks below from reading a missing
		// instance.
		if(SaveData.instance == null){
			return false;
		}
		// RouletteBonusFlag is set only when the table load succeeds, so the button stays hidden
		// until the list is available.
		return RouletteBonusFlag && DiamondShop.CatRoomRouletteActive && SaveData.instance.data.tutorial >= 30 && SaveData.instance.GetCurrentLevelNum() >= 3;
	}

	/// <summary>
	/// ルーレットの更新処理
	/// </summary>
	private void Update(){
		// ボタンの表示非表示
		baloon.SetActive(!rouletteFlag && rouletteOkFlag);
		// Visibility is recomputed every frame, so it follows the load flag and save data without
		// any event wiring.
		rouletteButtonObject.SetActive(RouletteVideoActive());

		//ルーレットボタンの有効
		if(rouletteButtonObject.activeSelf == true && halfAlphaSpriteList != null && !AnimationNow){
			// The label below treats rouletteVideoTimer as seconds; GetItem refills it and ClickOk
			// sets it to zero.
			float time = SaveData.instance.data.rouletteVideoTimer;
			bool isComplete = (time <= 0f);
			if(timeObject != null){
				timeObject.SetActive(!isComplete);
			}
			if(readyObject != null){
				readyObject.SetActive(isComplete);
			}
			if(isComplete == false && timeLabel != null){
                // Formats hours:minutes:seconds; for 3725.4 seconds, 3725.4/3600 gives 1,
                // 3725.4/60 gives 62 % 60 = 2, and 3725 % 60 = 5, so the label reads 01:02:05.
                timeLabel.text =	((int)(time / 60 / 60) % 60).ToString("00") + ":" +
									((int)(time / 60) % 60).ToString("00") + ":" +
									((int)time % 60).ToString("00");
			}
			if(timeAndYesLabel != null){
				// Shows OK when ready, otherwise mirrors the countdown just written to timeLabel.
				timeAndYesLabel.text = (isComplete == true) ? "OK" : timeLabel.text;
			}
			for(int i=0; i<halfAlphaSpriteList.Count; i++){
				if(halfAlphaSpriteList[i] == null){ continue; }
				// Sprites are opaque white once the wait is over and use the half-transparent
				// halfAlpha while counting down.
				halfAlphaSpriteList[i].color = (isComplete == true) ? Color.white : halfAlpha;
			}
			if(yesButtonCollider != null){
				// The yes button only accepts taps once the timer has run out.
				yesButtonCollider.enabled = isComplete;

			}
			if(shorterButtonObject != null){
				// The skip button needs rouletteVideoShorter to be 0; ClickOk sets it to 2 and
				// each TouchStart spin lowers it by one, so after a paid skip the button stays
				// hidden for two spins.
				shorterButtonObject.SetActive(isComplete == false && SaveData.instance.data.rouletteVideoShorter == 0);
				// The price is the remaining seconds divided by CatRoomRouletteShorter, rounded
				// up, so a partial unit costs a whole diamond; with a divisor of 600, 1250 seconds
				// costs 3. The result is stored in payValue for ClickOk.
				if(shorterButtonObject.activeSelf == true){
					//待ち時間の短縮に必要なダイヤ
					payValue = Mathf.CeilToInt(time / DiamondShop.CatRoomRouletteShorter);
					if(payValue < 0){ payValue = 0; }
					shorterPayNumLabel.text = payValue.ToString();
				}
			}
			if(isComplete == true){
				// Once the wait ends, any open skip or confirm window is closed so no payment is
				// offered for a wait that is already over.
				if(shorterWindow != null && shorterWindow.openFlag == true){
					shorterWindow.openFlag = false;
				}
				if(confirmWindow != null && confirmWindow.openFlag == true){
					confirmWindow.openFlag = false;
				}
			}
		}

		//ルーレットボタンの有効
		if(startButtonCollider != null){
			// Start taps are accepted only while not spinning and after every falling tween has
			// finished.
			startButtonCollider.enabled = !rouletteFlag && rouletteOkFlag;
		}
		//ふきだしの文字
		baloonLabel.text = LocalizationCustom.Get("330", LocalizationCustom.LocalizeType.Normal);
		// Reassigned every frame, so these labels always hold the current result of
		// LocalizationCustom.Get.
		loginWindow.text = LocalizationCustom.Get("332", LocalizationCustom.LocalizeType.Normal);

		//ルーレットを回転させてもらえるフラグ
		if(!rouletteFlag){
			return;
		}

		//板を回転させる
		board.transform.localEulerAngles += (Vector3.back * rotSpeed);

		// rotTotal adds up the degrees turned since CatStart reset it to 0 and is compared with
		// rotPrizeZ below.
		rotTotal += rotSpeed;

		//板の角度を小数第1位で切り捨てる
		double tempZ = ToRoundDown(board.transform.localEulerAngles.z, 1);
		// A reading of 0 is mapped to 360 so nowAngle comes out as 0 instead of 1, which places an
		// exact zero in the first slot rather than the last.
		if(tempZ == 0d){
			tempZ = 360d;
		}

		//範囲の始まり
		float temp = 0f;
		//範囲の終わり
		float temp2 = 0f;

		//360で1周なので符号を変換させておけば、今の場所を取れるか
		double nowAngle = 1d - tempZ / 360d;

		// nowAngle is the fraction of a turn under the pointer; with z = 270 it is 1 - 0.75 =
		// 0.25. Bounds are inclusive at both ends, so a boundary value matches two slots and the
		// later index wins for targetNo.
		float perPar = GetEqualPercentage(1f);
		// Slot under the pointer before this frame, compared at the end to trigger the finger
		// flick when the slot changes.
		int tempTargetNo = targetNo;

		// Bounds use the same cumulative rule as CreateTarget's fillAmount: equal shares of
		// 1/count, or weight/100 each, with the last bound forced to 1 so weights not summing to
		// 100 leave no gap.
		for(int i=0; i<categoryList.Count; i++){
			if(categoryList[i] == null){ continue; }

			//一つ前の箇所を決める
			temp = temp2;
			if (DispPercentageEqualFlag == true) {
				temp2 += perPar;
			} else {
				temp2 += categoryList[i].weight / 100f;
			}

			if (i == categoryList.Count - 1) {
				temp2 = 1.0f;
			}

			//現在の場所がどこのパーセンテージに入っているのか
			if(nowAngle >= temp && nowAngle <= temp2){
				//現在の大きさを変えつつ
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale * 1.5f;
				targetNo = i;
			}else{
				//現在の大きさに戻ってもらう
				targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
			}
		}

		//現在の回転数が止まる数まで来たら
		if(rotTotal >= rotPrizeZ){

			// On the first frame past rotPrizeZ this turns the board a further rotSpeed minus the
			// overshoot; with speed 20, rotTotal 1010 and rotPrizeZ 1000 it turns another 10
			// degrees. minusStart limits this to a single frame.
			if(! minusStart){
				minusStart = true;
				//止まる処理のために、回転数に合わせた位置に戻してから、止まる処理を記入していく
				board.transform.localEulerAngles += (Vector3.back * (rotSpeed - (rotTotal - rotPrizeZ)));
			}
			// minusSpeed is -rotSpeed/rotFrame from the rouletteFlag setter, so the wheel slows
			// linearly; from 20 with rotFrame 300 it loses about 0.067 per frame and stops after
			// about 300 frames.
			rotSpeed += minusSpeed;

		}

		//回転が止まったら
		if (rotSpeed <= 0f) {

			//stop
			rouletteFlag = false;
            // Clearing rouletteOkFlag blocks another spin until CreateTarget's falling tweens
            // finish again.
            rouletteOkFlag = false;

			//こっちでは有効桁数内の数値を取らないと微妙に止まるので
			rot = board.transform.localEulerAngles;
			// Snapping z to the truncated tempZ used in the slot test keeps the resting angle
			// consistent with the chosen targetNo.
			rot.z = (float)tempZ;
			board.transform.localEulerAngles = rot;
			if (catIconSprite != null) {
				catIconSprite.ChangeMotion (CatManager.MotionType.Sleep);
			}
			// EnterItem shows the prize for targetNo, the slot under the pointer when the wheel
			// stopped.
			EnterItem ();

		} else {
            // When speed falls to a third of the starting speed (rotSpeedBuff), the running cat
            // switches to walking; the Run check makes this happen only once.
            if(catIconSprite != null && catIconSprite.motionType == CatManager.MotionType.Run && rotSpeed <= rotSpeedBuff / 3f) {
                catIconSprite.ChangeMotion(CatManager.MotionType.Walk);
                catIconSprite.SetDirection(1f);
            }
        }

		if(targetNo != tempTargetNo){
			// Both flick distance and time are divided by the speed (floored at 1), then clamped
			// to moveMin and timeMin; with the field defaults at speed 5, 25/5 = 5 becomes 10
			// degrees and 0.2/5 = 0.04 becomes 0.05 seconds.
			float newSpeed = (rotSpeed < 1f ? 1f : rotSpeed);
			float newFingerMove = fingerMove / newSpeed;
			float newTime = fingerTime / newSpeed;
			
			if(newTime < timeMin){
				newTime = timeMin;
			}
			if(newFingerMove < moveMin){
				newFingerMove = moveMin;
			}
			// iTween calls ReturnFinger when the flick completes, rotating the finger back to
			// fingerRotZ.
			iTween.RotateTo(finger.gameObject,iTween.Hash("z",fingerRotZ+newFingerMove,"islocal",true,"time",newTime,"easetype",iTween.EaseType.easeOutBack,"oncompletetarget",gameObject,"oncomplete","ReturnFinger"));
		}

	}

	/// <summary>
	/// Returns defaultValue divided by the slot count when slots are drawn equal, otherwise
	/// defaultValue unchanged; callers pass 1 for fractions and 100 for percentages, so 5 slots
	/// give 0.2 or 20.
	/// </summary>
	private float GetEqualPercentage(float defaultValue) {
		float result = defaultValue;
		if (DispPercentageEqualFlag == true && categoryList != null && categoryList.Count > 0) {
			result /= categoryList.Count;
		}
		return result;
	}

	/// <summary>
	/// 指の位置を戻す
	/// </summary>
	private void ReturnFinger(){

		// Uses the same speed-scaled, clamped duration as the outgoing flick so the return keeps
		// pace with the wheel.
		float newSpeed = (rotSpeed < 1f ? 1f : rotSpeed);
		float newTime = fingerTime / newSpeed;
		if(newTime < timeMin){
			newTime = timeMin;
		}
		iTween.RotateTo(finger.gameObject,iTween.Hash("z",fingerRotZ,"islocal",true,"time",newTime,"easetype",iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// 値を変えた時したい処理
	/// </summary>
	void OnValidate(){
		//ルーレットスタート
		if(rouletteFlag && rotSpeed > 0f){
			rouletteFlag = true;
		}
	}

	/// <summary>
	/// Grants the prize in slot targetNo, but only in the call whose sceneLoadFlag matches the item
	/// kind: categories 31 to 69 go through EndFinish with true and all others through EnterItem
	/// with false, so only one of the two calls grants. The item id is e_vol when positive, else
	/// e_id; for category 48 the id is e_id and a positive e_vol becomes the count. It then refills
	/// the cooldown, counts a mission step, sends the grant record and clears AnimationNow.
	/// </summary>
	private void GetItem(bool sceneLoadFlag) {
		// シーンを切り替えるアイテムはEndFinishから、それ以外はEnterItemから付与する
		bool sceneItemFlag = (categoryList [targetNo].e_cat >= 31 && categoryList [targetNo].e_cat <= 69);
		if (sceneLoadFlag != sceneItemFlag) {
			return;
		}
		int originalItemId = (categoryList [targetNo].e_vol > 0) ? categoryList [targetNo].e_vol : categoryList [targetNo].e_id;
		int addItemNumber = 1;
		if (categoryList [targetNo].e_cat == 48) {
			originalItemId = categoryList [targetNo].e_id;
			if (categoryList [targetNo].e_vol > 0) {
				addItemNumber = categoryList [targetNo].e_vol;
			}
		}

		int addItemNumberNow = buyDiamondButtonDummy.AddItem ((BuyDiamondWindow.Category)categoryList [targetNo].e_cat, originalItemId, true, sceneLoadFlag, addItemNumber);
		SaveData.instance.data.rouletteVideoTimer = DiamondShop.CatRoomRouletteTime;
		CityMissionManager.AddMissionProgress (CityMissionManager.MissionType.PlayRoulette, 1);
		BuyDiamondWindow.SendUserItemsData(categoryList[targetNo].e_cat, 1001, categoryList[targetNo].e_id, categoryList[targetNo].e_vol, addItemNumberNow - categoryList [targetNo].e_vol, addItemNumberNow, categoryList[targetNo].id, categoryList[targetNo].weight, SaveData.instance.data.diamondPoint);
		AnimationNow = false;
	}


	/// <summary>
	/// Truncates toward zero at iDigits decimals, using Floor for positives and Ceiling otherwise;
	/// 123.47 with 1 digit gives 1234.7, then 1234, then 123.4, and -2.38 gives -2.3.
	/// </summary>
	public static double ToRoundDown(double dValue, int iDigits) {
		double dCoef = System.Math.Pow(10, iDigits);
		
		return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
			System.Math.Ceiling(dValue * dCoef) / dCoef;
	}
	
	#region iTween関連
	/// <summary>
	/// ルーレットを消す時のアニメ
	/// </summary>
	private void EndAnime(){
		// Squashes the object to zero height over half a second, after which iTween calls
		// EndFinish.
		iTween.ScaleTo(activeFalseObject,iTween.Hash("y",0,"islocal",true,"time",0.5f,"easetype",iTween.EaseType.easeInBack,"oncompletetarget",gameObject,"oncomplete","EndFinish"));
	}
	
	/// <summary>
	/// 消す時のアニメ終了時の処理
	/// </summary>
	private void EndFinish(){
		activeFalseObject.SetActive(false);
		fillterPanelObject.SetActive(false);

		// Scene-changing prizes are granted here after the wheel is hidden; other categories
		// return early inside GetItem.
		GetItem (true);
	}
	#endregion
	#region 外から呼ぶ
	/// <summary>
	/// ルーレットを再度生成する
	/// </summary>
	/// <param name="rouletteNum"></param>
	public void CreateTarget(int rouletteNum){

		// createFlag is cleared right away, so the build block below runs on every call.
		createFlag = false;

		if(! createFlag){
			createFlag = true;

			RouletteTarget tempTarget = null;
			targetBase.gameObject.SetActive(true);

			// Reset before the FallTween calls below, which each add one and are counted back down
			// by FallTweenEnd.
			fallCount = 0;

			// The finger's current z becomes the rest angle that flicks start from and
			// ReturnFinger goes back to.
			fingerRotZ = finger.transform.localEulerAngles.z;

			//中にあるリストを削除しておく
			for(int i = 0; i < targetList.Count; i++){
				// Old slot objects are destroyed and the list cleared, so a rebuild never stacks
				// slots.
				Destroy(targetList[i].gameObject);
			}
			targetList.Clear();

			//jsonから取得したリストの分、抽選
			if(roulette_list != null && roulette_list.Count > 0){
				categoryList.Clear();

				Category categoryTemp = null;
				List<CategoryPiece> categoryPieceList = new List<CategoryPiece>();

				for (int j = 0; j < roulette_list.Count; j++) {
					// A row is used only if it belongs to this wheel (gacca_id), has rare of at
					// most 78 and a positive piece_id.
					if(roulette_list[j] == null || rouletteNum != roulette_list[j].gacca_id || roulette_list[j].rare > 78 || roulette_list[j].piece_id <= 0){ continue; }

					//猫の欠片の処理
					//同じ猫を持っている時、リストに入れない処理
					if (roulette_list [j].e_cat == 41) {
						bool hasCat = false;
						for (int i = 0; i < SaveData.instance.tbl_user_catList.Count; i++) {//所持で、要らない猫を入れない処理
							if(SaveData.instance.tbl_user_catList[i] == null){ continue; }

							if (SaveData.instance.tbl_user_catList [i].item_id == roulette_list [j].e_id) {	//同じ猫が持っていたら
								hasCat = true;
								break;
							}
						}

						if (hasCat) {	//リストに入れるのを止める
							continue;
						}
					}

					CategoryPiece newPiece = new CategoryPiece();
					// Rows are grouped by piece_id: the first row of a group creates the piece and
					// sets its display percentage, and later rows only add candidates, so each
					// group becomes one slot.
					int indexNum = -1;
					for (int p = 0; p < categoryPieceList.Count; p++) {
						if(categoryPieceList[p] == null){ continue; }

						if (roulette_list [j].piece_id == categoryPieceList [p].p_id) {
							indexNum = p;
							break;
						}
					}
					if (indexNum == -1) {
						newPiece.id.Add(roulette_list [j].id);
						newPiece.r_id = roulette_list [j].gacca_id;
						newPiece.p_id = roulette_list [j].piece_id;
						newPiece.p_weight.Add(roulette_list [j].piece_weight);
						newPiece.category.Add((BuyDiamondWindow.Category)roulette_list [j].e_cat);
						newPiece.itemId.Add(roulette_list [j].e_id);
						newPiece.itemNum.Add(roulette_list [j].e_vol);
						newPiece.percentage = roulette_list [j].weight;
						categoryPieceList.Add (newPiece);

					} else {
						categoryPieceList [indexNum].id.Add(roulette_list [j].id);
						categoryPieceList [indexNum].p_weight.Add(roulette_list [j].piece_weight);
						categoryPieceList [indexNum].category.Add((BuyDiamondWindow.Category)roulette_list [j].e_cat);
						categoryPieceList [indexNum].itemId.Add(roulette_list [j].e_id);
						categoryPieceList [indexNum].itemNum.Add(roulette_list [j].e_vol);
						categoryPieceList [indexNum].rare.Add(roulette_list [j].rare);
					}
				}
				
				for (int j = 0; j < categoryPieceList.Count; j++) {
					if(categoryPieceList[j] == null){ continue; }
					// Picks one candidate per group by weighted draw: Random.Range(0, total) is an
					// int in [0, total), and subtracting each failed weight keeps the odds
					// proportional, so weights 3 and 1 pick the first 3 times in 4. If every
					// weight is 0, index 0 is kept.
					int total = 0;
					if (categoryPieceList == null || categoryPieceList.Count <= j) { return; }
					for (int k = 0; k < categoryPieceList[j].p_weight.Count; k++) {
						total += categoryPieceList [j].p_weight [k];
					}
					int resultIdx = 0;
					for (int i = 0; i < categoryPieceList[j].p_weight.Count; i++) {
						if (categoryPieceList [j].p_weight [i] > UnityEngine.Random.Range (0, total)) {
							resultIdx = i;
							break;
						}
						total -= categoryPieceList [j].p_weight [i];
					}
					
					categoryTemp = new Category ();
					categoryTemp.id = categoryPieceList [j].id [resultIdx];
					categoryTemp.gacca_id = rouletteNum;

					categoryTemp.e_cat = (int)categoryPieceList [j].category [resultIdx];
					categoryTemp.e_id = categoryPieceList [j].itemId [resultIdx];
					categoryTemp.e_vol = categoryPieceList [j].itemNum [resultIdx];
					// The slot weight comes from the group's first row and is read by the layout
					// below, by Update's slot test and by CatStart's draw.
					categoryTemp.weight = (int)categoryPieceList [j].percentage;

					categoryList.Add (categoryTemp);
				}
			}

			float par1 = 0f;
			float par2 = 0f;
			float perPar = GetEqualPercentage(1f);
			double angle = 0d;

			for(int i=0; i<categoryList.Count; i++){
				if(categoryList[i] == null){ continue; }

				// Each slot is a clone of the template placed with the template's transform, so
				// slots overlap and differ only in fill and item position.
				tempTarget = (RouletteTarget)Instantiate(targetBase);
				tempTarget.transform.parent = targetBase.transform.parent;
				tempTarget.transform.localPosition = targetBase.transform.localPosition;
				tempTarget.transform.localScale = targetBase.transform.localScale;
				tempTarget.transform.localEulerAngles = targetBase.transform.localEulerAngles;

				par1 = par2;
				if (DispPercentageEqualFlag == true) {
					par2 += perPar;
				} else {
					par2 += categoryList[i].weight / 100f;
				}

				if (i == categoryList.Count - 1) {
					par2 = 1.0f;
				}

				//Image
				BuyDiamondWindow.SetSpriteName(tempTarget.itemSprite, (BuyDiamondWindow.Category)categoryList[i].e_cat, categoryList[i].e_id, false);
				// Depth drops with index while fillAmount is the cumulative end fraction, so each
				// earlier, shorter fill is drawn above the later, longer ones; 4 equal slots fill
				// 0.25, 0.5, 0.75 and 1.
				tempTarget.frameSprite.depth = (targetBase.frameSprite.depth - i - 1);
				tempTarget.frameSprite.fillAmount = par2;
				// Odd slots get a different tint so neighbouring slots alternate colour.
				if(i % 2 == 1){
					tempTarget.frameSprite.color = new Color(1f,0.7215686f,0.9647059f);
				}
				//Label
				tempTarget.itemNum.text = (categoryList[i].e_vol > 0) ? "x" + categoryList[i].e_vol : string.Empty;
				// The icon sits at the middle of its sector, shifted by 90 degrees, distance from
				// the centre; with 4 equal slots, slot 0 has a midpoint of 0.125, so 45 + 90 = 135
				// degrees and with distance 65, x ≈ -46 and y ≈ 46.
				angle = (Math.PI * ((360f * (par1 + ((par2 - par1) / 2f))) + 90f) / 180d);
				pos.x = (float)Math.Cos(angle) * distance;
				pos.y = (float)Math.Sin(angle) * distance;
				pos.z = 0f;
				tempTarget.itemObject.gameObject.transform.localPosition = pos;

				tempTarget.gameObject.SetActive(true);
				targetList.Add(tempTarget);

			}

			// The template is hidden again once the clones exist.
			targetBase.gameObject.SetActive(false);
		}

		// Icons and counts drop in staggered by FallDelay per slot, while the board, finger and
		// cat fall at once.
		for(int i=0; i<targetList.Count; i++){
			if(targetList[i] == null){ continue; }
			FallTween(targetList[i].itemSprite.gameObject,(i+1) * FallDelay,iTween.EaseType.easeOutBounce);
			FallTween(targetList[i].itemNum.gameObject,(i+1) * FallDelay,iTween.EaseType.easeOutBounce);
		}

		FallTween(board.gameObject,0f,iTween.EaseType.easeOutBack);
		FallTween(finger.gameObject,0f,iTween.EaseType.easeOutBack);

		if(catIconSprite != null){
			FallTween((catIconSprite.transform.parent as Transform).gameObject,0f,iTween.EaseType.easeOutBack);

			catIconSprite.ChangeCatCage();
			catIconSprite.SetDefaultScale();
			catIconSprite.ChangeMotion(CatManager.MotionType.Sleep);
		}

		for(int i=0; i<targetList.Count; i++){
			if(targetList[i] == null){ continue; }
			// Resets sizes so no slot stays enlarged from Update's highlight during a previous
			// spin.
			targetList[i].itemObject.transform.localScale = targetBase.itemObject.transform.localScale;
		}
	}

	/// <summary>
	/// ボードや猫を降ってくるように見せるアニメ
	/// </summary>
	/// <param name="target"></param>
	/// <param name="delay"></param>
	/// <param name="easeType"></param>
	private void FallTween(GameObject target,float delay,iTween.EaseType easeType){
		// Each call adds one pending tween; FallTweenEnd removes one per completion.
		fallCount++;
		float y = target.transform.localPosition.y;
		// The object jumps to FallTop now and tweens back to its original y after the delay.
		pos = target.transform.localPosition;
		pos.y = FallTop;
		target.transform.localPosition = pos;
		iTween.MoveTo(target,iTween.Hash("y",y,"islocal",true,"time",FallTime,"delay",delay,"easetype",easeType,"oncompletetarget",gameObject,"oncomplete","FallTweenEnd"));
	}

	/// <summary>
	/// 全て降り終わったらルーレットを回せるようにする
	/// </summary>
	private void FallTweenEnd(){
		fallCount--;
		// Only the last completion enables spinning; with 8 slots and a cat, that is 16 icon and
		// label tweens plus board, finger and cat, 19 in all.
		if(fallCount <= 0){
			rouletteOkFlag = true;
		}
	}

	/// <summary>
	/// ルーレットを回し始める処理
	/// </summary>
	private void CatStart(){
        if(catIconSprite != null) {
            catIconSprite.ChangeMotion(CatManager.MotionType.Run);
            catIconSprite.SetDirection(1f);

        }

		// rotSpeed must be set before rouletteFlag, because the setter derives minusSpeed and
		// rotSpeedBuff from it.
		rotSpeed = 20f;
		rouletteFlag = true;

		//止まる箇所の設定
		randomPercentage = UnityEngine.Random.value * 100f;

		// Here perPar is a percentage share, such as 25 for 4 slots, and multiplying by 3.6 turns
		// it into degrees.
		float perPar = GetEqualPercentage(100f);

		int totalWeight = 0;
		for(int i=0; i<categoryList.Count; i++){
			if(categoryList[i] == null){ continue; }
			totalWeight += categoryList[i].weight;
		}

		// Same weighted draw as in CreateTarget; the chosen slot gets a stop angle at a random
		// point inside its sector, so with 4 equal slots i = 2 gives (50 + u × 25) × 3.6, between
		// 180 and 270 degrees.
		int targetWeight = 0;
		for(int i=0; i<categoryList.Count; i++){
			if(categoryList[i] == null){ continue; }
			targetWeight = categoryList[i].weight;
			if(targetWeight > UnityEngine.Random.Range(0,totalWeight)){
				rotPrizeZ = (float)((i * perPar + UnityEngine.Random.value * perPar) * 3.6f);
				prizeNo = i;
				break;
			}
			totalWeight -= categoryList[i].weight;
		}

		// Adds 230 degrees plus the board's current angle to the sector angle, then resets
		// rotTotal and minusStart for Update.
		rotPrizeZ += 230f + board.transform.localEulerAngles.z;
		rotTotal = 0f;
		minusStart = false;

	}

	/// <summary>
	/// 3D/2D切り替えのデバック処理
	/// </summary>
	private void Change3D(){
		// board3DFlag is static, so the chosen mode is shared by every instance.
		board3DFlag = !board3DFlag;
		if(board3DFlag){
			board.transform.eulerAngles = board3DRot;
			finger.transform.localPosition = finger3DPos;
			baloon.transform.localPosition = baloon3DPos;
			if(catIconSprite != null){
				(catIconSprite.transform.parent as Transform).transform.localPosition = cat3DPos;
			}
		}else{
			board.transform.eulerAngles = Vector3.zero;
			finger.transform.localPosition = finger2DPos;
			baloon.transform.localPosition = baloon2DPos;
			if(catIconSprite != null){
				(catIconSprite.transform.parent as Transform).transform.localPosition = cat2DPos;
			}
		}
	}

	/// <summary>
	/// ルーレットスタートする時の処理
	/// </summary>
	private void TouchStart(){
		CageWindowManager.CancelFunctionStatic();
		// UnityAdsOK is set only by UnityAdsResult and cleared here, so each completed ad allows
		// one spin; without it the login window and roulette tutorial open instead.
		if(UnityAdsOK){
			UnityAdsOK = false;
			// AnimationNow stays true until GetItem grants the prize.
			AnimationNow = true;
            activeFalseObject.SetActive(true);

            activeFalseObject.transform.localScale = Vector3.one;

            fillterPanelObject.SetActive(true);

			// The board angle is zeroed before building, so slot positions and nowAngle start from
			// the same reference.
			board.transform.eulerAngles = Vector3.zero;

            CreateTarget(DiamondShop.CatRoomRouletteGaccaId);
			// Each spin uses up one of the spins blocked by a paid skip, as used by Update.
			if(SaveData.instance.data.rouletteVideoShorter > 0){
				SaveData.instance.data.rouletteVideoShorter--;
			}
		}else{
			loginWindow.openFlag = true;
			CityTutorial.OpenPaperTutorialStatic(CityTutorial.PaperTutorialType.Roulette);
        }
	}

	/// <summary>
	/// ダイヤを支払ってルーレットの待ち時間をなくす処理
	/// </summary>
	public void ClickOk(){
		// Runs only if CheckCurrency accepts payValue, the price Update last computed.
		if(buyDiamondWindow.CheckCurrency(true,BuyDiamondButton.CurrencyType.Diamond,payValue)){
			// The timer is captured before zeroing so the record sent below can report the skipped
			// seconds.
			int presentRouletteTime = (int)SaveData.instance.data.rouletteVideoTimer;
			SaveData.instance.data.diamondPoint -= payValue;
			SaveData.instance.data.rouletteVideoTimer = 0f;//待ち時間をなくす
			SaveData.instance.data.rouletteVideoShorter = 2;//短縮したフラグ
			SaveData.instance.Save();
			// The balance before payment is rebuilt by adding payValue back to the new balance.
			BuyDiamondWindow.SendUserItemsData(-1, 1002, 0, presentRouletteTime, 0 , 0, payValue, SaveData.instance.data.diamondPoint + payValue, SaveData.instance.data.diamondPoint);
		}
	}

	/// <summary>
	/// 動画再生終了時の処理
	/// </summary>
	private void UnityAdsResult(){
		// Must be set before TouchStart, which reads and clears it.
		UnityAdsOK = true;
		TouchStart();
		loginWindow.openFlag = false;
	}

	/// <summary>
	/// ツイッター処理終了
	/// </summary>
	private void TwitterSuccsess() {
		activeFalseObject.SetActive (true);
		
		activeFalseObject.transform.localScale = Vector3.one;
		
		fillterPanelObject.SetActive (true);
		
		board.transform.eulerAngles = Vector3.zero;
		
		// Closes the intro window and builds wheel 2 instead of the shop's gacca id.
		createFlag = false;
		getItemWindowfirst.Close ();
		CreateTarget(2);
	}

    /// <summary>
    /// Fills the result window with the icon and count for slot targetNo, opens it, then calls
    /// GetItem(false), which grants only prizes outside the scene-changing range.
    /// </summary>
    private void EnterItem() {
        BuyDiamondWindow.SetSpriteName(getItemSprite, (BuyDiamondWindow.Category)categoryList[targetNo].e_cat, categoryList[targetNo].e_id, false);
        getItemNumLabel.text = (categoryList[targetNo].e_vol > 0) ? "x" + categoryList[targetNo].e_vol : string.Empty;
        getItemWindow.openFlag = true;

        // 建物の場合は工事中の絵を表示
        buildingObject.SetActive(categoryList[targetNo].e_cat == 42 || categoryList[targetNo].e_cat == 43 || categoryList[targetNo].e_cat == 44 || categoryList[targetNo].e_cat == 45 || categoryList[targetNo].e_cat == 46);
        GetItem(false);
    }

	/// <summary>
	/// 2D/3D切り替えフラグ
	/// </summary>
	private static bool board3DFlag = true;

	/// <summary>
	/// 動画再生できるフラグ
	/// </summary>
	private static bool UnityAdsOK = false;

	/// <summary>
	/// 現在ルーレット中なのかを調べるフラグ,外側からBaseMenuなどで参照する
	/// </summary>
	public static bool AnimationNow = false;
	#endregion
}
