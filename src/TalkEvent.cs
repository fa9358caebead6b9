/*
 * Plays the scripted dialogue for the current stage, one line at a time. Open picks the first
 * entry in the static table whose stage number and flag match, then CreateIndex clones a row
 * template for each line and slides it in from the right. Next adds rows until the lines run out,
 * then destroys the rows, hides the panel and runs the queued finish actions. Block input stays
 * disabled from Open until the panel closes. FixedUpdate scrolls the panel up once the rows no
 * longer fit.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkEvent : MonoBehaviour
{
	public enum DataKey
	{
		StageNumber,	// ステージ番号
		Talks,			// 会話
		Faces,			// 会話相手の顔グラフ番号
	}
	/// <summary>
	/// One conversation. The entry with index i shows talks[i] with the face picked by faces[i], so
	/// faces must have at least as many elements as talks or CreateIndex throws.
	/// </summary>
	public class EventData
	{
		public EventData( int stageNumber, bool clearEventFlag, int[] faces, string[] talks )
		{
			this.stageNumber    = stageNumber ;
			this.clearEventFlag = clearEventFlag ;
			this.faces          = faces ;
			this.talks          = talks ;
		}
		/// <summary>
		/// The constructor always overwrites this value, so -1 never reaches a lookup.
		/// </summary>
		public int      stageNumber  = -1 ;
		public bool     clearEventFlag ;
		public int[]    faces ;
		public string[] talks ;
	}
	/// <summary>
	/// Static table shared by every instance. Open matches entries on stage number plus the flag
	/// passed to it. The first match in list order wins, so a later entry with the same pair is
	/// never shown.
	/// </summary>
	public static List<EventData> eventDatas = new List<EventData>()
	{
		new EventData(1,false, new int[]{ 0, 1, 0 }, new string[]{
			"ここが噂の財宝が隠されている\nという南国列島か",
			"やいやい！\nてめえどこの海のもんだ！",
			"最強の海賊と言われた\nこのキャプテン・ラビットが\n相手になってやるぜ！"
		} ),
		new EventData(20,false, new int[]{ 2, 0, 2 }, new string[]{
			"ピョッ!?お前が最近俺の島を\n荒らしている\nキャプテン・ラビットだな！？",
			"そうだと言ったらどうする？",
			"許さねえ！\n俺が相手だーーー！！"
		} ),
		new EventData(20,true,  new int[]{ 2 }, new string[]{
			"いい気になるには早いぜ…。\n俺のバックには…キャプテン・\nキャットが…ついている…"
		} ),
		new EventData(40,false, new int[]{ 3, 0, 3 }, new string[]{
			"お前がキャプテン・ラビットだな？",
			"そっちは噂のキャプテン・\nキャットか",
			"うちの部下がお世話になったな！\n礼をさせてもらおう！"
		} ),
		new EventData(40,true,  new int[]{ 3 }, new string[]{
			"ほう…少し甘く見ていた。\nそこそこの実力はあるようだ。"
		} ),
		new EventData(60,false, new int[]{ 2, 0, 2 }, new string[]{
			"ピョ！？おおおおお前の相手は\nこここのバード様だぜえ！！",
			"羽毛が膨らんでるぞ。",
			"うるせえ！お前を何とかしないと\nキャプテン・キャットに焼き鳥に\nされちまうんだよー！！！"
		} ),
		new EventData(60,true,  new int[]{ 2 }, new string[]{
			"焼き鳥は嫌だー！！\n家出してやるー！！"
		} ),
		new EventData(80,false, new int[]{ 3, 0, 3 }, new string[]{
			"俺の島に長居しやがって\n今度こそ海に沈めてやる！",
			"バードがいないが\n奴ははどうしたんだ？",
			"逃げやがった。お前を倒したら\nバードを探して\n焼き鳥にしてやる。"
		} ),
		new EventData(80,true,  new int[]{ 3 }, new string[]{
			"ちょっと油断しただけだ！\n次は奥の手を見せてやる！"
		} ),
		new EventData(100,false, new int[]{ 2, 3, 2, 0 }, new string[]{
			"ピョーーーー！！\n助けてーーーーー！！",
			"ビビってんじゃねえ！\n負けたら焼き鳥だからな！？",
			"ピョッ…。サー・イエッサー！",
			"くっこれは骨が折れそうだぜ！"
		} ),
		new EventData(100,true,  new int[]{ 0, 2, 3, 2 }, new string[]{
			"はあはあ…俺の勝ちだ！",
			"キャプテン…\n俺…焼き鳥っスか…\n塩焼きになるんスか…",
			"バカ野郎！\n大事な部下を焼き鳥になんか\nするわけないだろ",
			"キャプテーン！！\nどこまでもついてくっス！"
		} ),

		new EventData(101,false, new int[]{ 0 }, new string[]{
			"炎の火山列島か。\nどんなお宝があるのか\n楽しみだぜ！"
		} ),
		new EventData(120,false,new int[]{ 2, 0, 2, 2, 0 }, new string[]{
			"首を洗って待ってたか\nキャプテン・ラビット！",
			"バード！？なぜここに！？\n南国列島の海賊じゃ\nなかったのか！",
			"お前を倒すために追いかけて\nきたのさ！\nキャプテンに見送られてな！",
			"熱い抱擁だった。",
			"しょうがねえ！\n相手相手してやるよ！"
		} ),
		new EventData(120,true,new int[]{ 2 }, new string[]{
			"俺は！\nこれくらいじゃあ\nあきらめないぜ！"
		} ),
		new EventData(140,false,new int[]{ 4, 0, 4, 0 }, new string[]{
			"キャプテン・バードやな！？\n噂は聞いているで！",
			"違う！\n俺はキャプテン・ラビットだ！",
			"そうやったか？\n最近見かけない海賊がウロチョロ\nしてると聞いてたんやが",
			"(…あいつだ！)"
		} ),
		new EventData(140,true,new int[]{ 4 }, new string[]{
			"べっ別に本気じゃあらへん\nかったんやからな！\n勘違いすんなや！"
		} ),
		new EventData(160,false,new int[]{ 4, 0 }, new string[]{
			"ワイの海で随分好き勝手してる\n\nもう堪忍せえへんで！",
			"止めれるものなら\n止めてみやがれ！"
		} ),
		new EventData(160,true, new int[]{ 4 }, new string[]{
			"あかん…\nあかんやつやコレ…",
		} ),
new EventData(180,false, new int[]{ 2, 0, 2 }, new string[]{
			"ピョッピョー♪\n良い作戦を思いついたぜ",
			"なにィっ！？\nならば先手必勝ー！！",
			"ピョッ!?いつのまに！？\nま、まて！\nまだ準備がーーーー！！"
		} ),
		new EventData(180,true,new int[]{ 2 }, new string[]{
			"笑っていられるのも\n今のうちだ…。\n次は「作戦」をみせてやる…"
		} ),
		new EventData(200,false, new int[]{ 4, 2, 0, 2 }, new string[]{
			"ははは、お前と戦うのも\nこれが最後や！\nワイの新兵器をみよ！",
			"どーもー！！\nバードでーす！！",
			"バード！！\n南国列島の海賊の誇りは\nどうした！",
			"お前を倒すまでは\nプライドは捨てる！\nこれが俺の覚悟だ！！"
		} ),
		new EventData(200,true, new int[]{ 4 }, new string[]{
			"あの鳥野郎どこ行った！？\n逃げ足が速すぎるやろ！",
		} ),
		
		new EventData(201,false, new int[]{ 0 }, new string[]{
			"ここは新緑列島だな。\n美しい海域だ…。\nよし、俺のものにしよう。"
		} ),
		new EventData(220,false,new int[]{ 5, 0, 5 }, new string[]{
			"なにしてるんだべ!\nここは俺の海だべよ!",
			"お前のお宝を\n頂いているのさ！",
			"やめるべー！！\n力で言うことをきかせて\nやるべあー！！"
		} ),
		new EventData(220,true,new int[]{ 0 }, new string[]{
			"この調子で制覇してやる！",
		} ),
		new EventData(240,false,new int[]{ 2, 0, 2 }, new string[]{
			"ピィ、ピィ、\nやっと…追いついた…",
			"遅かったな。\n死んだのかと思ったぜ。",
			"あの後キャプテン・シープに\nおお追いかけられれれてッ。\nそんなことはどうでもいい！"
		} ),
		new EventData(240,true,new int[]{ 2 }, new string[]{
			"まだ傷が癒えてなかったんだ！\n決着は今度だッ！ピョ―！",
		} ),
		new EventData(260,false,new int[]{ 5, 0, 5, 0 }, new string[]{
			"さすがはキャプテン・\nラビットだべ。\n一筋縄ではいかないべ。",
			"恐れ入ったか、\nキャプテン・ベアー！",
			"だがお仲間を人質に\n取られたらどうだべ…?",
			"なにっ！？"
		} ),
		new EventData(260,true,new int[]{ 0 }, new string[]{
			"人質ってまさか…\nいや、俺には仲間なんて\nはいないはずだ。"
		} ),
		new EventData(280,false,new int[]{ 2, 0, 5 }, new string[]{
			"助けてー！！\n捕まっちまった！！",
			"やっぱりお前かバード！\nおい、キャプテン・ベアー！\nこいつは俺の仲間じゃねえ！",
			"その慌てよう…\nやはりお前は\nこいつの仲間だべ。",
		} ),
		new EventData(280,true,new int[]{ 5 }, new string[]{
			"まだ解放してやらないべあー。",
		} ),
		new EventData(300,false,new int[]{ 0, 2, 5 }, new string[]{
			"バード!無事か！",
			"うっうっ…すまねえ…。\n\nやめてくれ！",
			"ヒロインみないなこと\nいってないで、\nお前も戦うんだべ！",
		} ),
		new EventData(300,true,new int[]{ 2 }, new string[]{
			"礼は言うが感謝はしねえぜ！\nあばよ！",
		} ),
		
		new EventData(301,false,new int[]{ 0 }, new string[]{
			"金銀財宝の産地と言われる\n洞窟列島！\n奪いがいがあるぜ！"
		} ),
		new EventData(320,false,new int[]{ 6, 0, 6 }, new string[]{
			"ここの金銀は私のものデース。\nお前にはやりまセーン。\nこのウサ公め！！",
			"このやりとりはすでに\n4度目だが…\n俺は全ての戦いに勝利している。",
			"おだまりなサーイ！\n私は他の海賊とは\n一味違いマスヨ！"
		} ),
		new EventData(320,true,new int[]{ 0 }, new string[]{
			"だから言ったというのに…\n強者とはつらいものだ。",
		} ),
		new EventData(340,false,new int[]{ 2, 0, 2 }, new string[]{
			"うんまーい！\nここのミミズ超うまい！\nなんつーの？お袋の味がする！",
			"ミミズとかやめろ。\nうえっ。",
			"俺がガキだったころなあ…\nカーチャンが運んできて\nくれてなあ…うまかったなあ"
		} ),
		new EventData(340,true,new int[]{ 0 }, new string[]{
			"あやうくミミズを食わせられる\nところだった。",
		} ),
		new EventData(360,false,new int[]{ 6, 0, 6, 0 }, new string[]{
			"この食料泥棒！",
			"なにをいきなり！？",
			"列島中のミミズが何者かに\n狩られているのデース！\n我らを飢えさせる気デスネ！",
			"(あいつだ…！)"
		} ),
		new EventData(360,true,new int[]{ 6 }, new string[]{
			"元凶をこらしめてやるデス！",
		} ),
		new EventData(380,false,new int[]{ 6, 2, 0, 6 }, new string[]{
			"キャプテン・ラビット！\nイルカのエサにしてやるデス！",
			"キャプテン・ラビット！\nクラゲのエサにしてやるぜ！",
			"なんでお前ら仲良しなの！？",
			"出会ってみたら\n我々ミミズの話で意気投合して\nしまいましてネ！" 
		} ),
		new EventData(380,true,new int[]{ 6 }, new string[]{
			"ミミズ美味しいんデスヨー！\n食用ミミズもあるんデスヨー！",
		} ),

		new EventData(400,false,new int[]{ 6, 0, 2, 0 }, new string[]{
			"キャプテン・ラビットは\nなぜミミズ食べないのデスカ？",
			"むしろなぜそんなに\n食べさせたい。",
			"ピョッ！？金銀財宝なんて\nこのお袋の味がするミミズに\n比べたら塵みたいなもんだろ！",
			"なんか良いこと言ってるが\nミミズの話だからな！？"
		} ),
		new EventData(400,true,new int[]{ 0 }, new string[]{
			"いくら金が手に入ったって\nこの海とはもうおさらばだ！",
		} ),
		
		new EventData(401,false,new int[]{ 0 }, new string[]{
			"！？\nここは幻の神殿列島か…。\n世界の果てまで来ちまったぜ。",
		} ),
		new EventData(420,false,new int[]{ 2, 0, 2 }, new string[]{
			"キャプテン・ラビット！\nなんか変な海域に出ちまって、\n知り合いに会えて安心した！",
			"知り合いって！\n俺たちは仲間じゃないだろ！",
			"当たり前だろ！\n勝負だキャプテン・ラビット！"
		} ),
		new EventData(420,true,new int[]{ 2 }, new string[]{
			"お前の手の内は読めた。\nもう負けることはないぞ。\nピョピョピョピョ…。",
		} ),
		new EventData(440,false,new int[]{ 7, 0, 7, 0 }, new string[]{
			"見かけない顔だ、\n外界の海賊か。\nお前も我の傘下に入りたいのか？",
			"べ、べつにそんなことはないが\nなぜだ？",
			"いや、小鳥が一匹我の傘下に\n入りたいと申し出てきてな。",
			"(もうあいつしかいない)"
		} ),
		new EventData(440,true,new int[]{ 7 }, new string[]{
			"今日のところは見逃してやろう。\n外界の小僧よ。",
		} ),
		new EventData(460,false,new int[]{ 7, 2, 0, 2 }, new string[]{
			"また会ったな小僧。\n聞いた通りのタフな奴なようだ。",
			"そうなんスよ！まじで！\n沈ましても沈ましても\n全然懲りないんスわ！",
			"バード俺に勝ったことないだろ！",
			"ピョ!！お前が物量戦に\n弱いことは今までのデータで\nわかってる！いくぜ！"
		} ),
		new EventData(460,true,new int[]{ 2 }, new string[]{
			"まだ精度が足りなかったか…。"
		} ),
		new EventData(480,false,new int[]{ 7, 0, 7, 2, 0 }, new string[]{
			"小僧、いや\nキャプテン・ラビット。\nお前を我につぐ海賊と認めよう。",
			"それはどうも。",
			"我の名は\nキャプテン・ライオンだ。",
			"俺様の名はバードだ！",
			"バードは知ってるわ！"
		} ),
		new EventData(480,true,new int[]{ 7 }, new string[]{
			"キャプテン・ラビット。\nお前は最強の海賊だ。\nなんでも持って行くがいい。",
		} ),
		new EventData(500,false,new int[]{ 2, 0, 2, 0, 2, 0, 2, 3, 2, 3, 0, 4, 5, 6, 7, 2, 0, 3, 2, 0  }, new string[]{
			"…キャプテン・ラビット。\n初めて戦った時を覚えているか？\nずいぶん遠くまで来たもんだぜ。",
			"バード。覚えているさ。\nあの頃はキャプテン・キャットの\n傘下についていたな。",
			"…キャプテン・キャットって\nキャプテン・ライオンに\n似てる気がするんだよな。",
			"同じ種族だしな。",
			"俺様、この戦いが終わったら\n南国列島に帰ろうかと思う。\nあの頃を思い出しちまった。",
			"お前と戦うのもこれで最後か。",
			"ああ…最後だ。",
			"話は聞かせてもらった。",
			"キャーーーーーーー！！！\nキャプテン！？！？！？",
			"たまたま偶然近くを通った\nから来ただけで心配していた\nわけじゃないぞ。",
			"いやいやいやたまたまで\n来れる距離じゃないだろ！？",
			"あの時は世話になったのー？",
			"キャプテン・ラビット。\nあの時の恨みだべ。",
			"バード！\nさっさとこいつ沈めて\nミミズ食べに行くデース！",
			"この我が勝ち逃げされては\n周りに示しがつかん。",
			"ピョッー！？\nキャプテン…！嬉しいっス！\n俺様なんかのために！",
			"ちょっまっまって！待てって！",
			"オラオラァ！バード！\n行くぞ！",
			"サー・イエッサー！！",
			"待てってーーーー！"
		} ),
		new EventData(500,true,new int[]{ 0, 3, 2 }, new string[]{
			"ヒイ、ヒイ…終わった…。",
			"安心するにはまだ早いぞ。",
			"俺たちの戦いはこれからだ！"
		} ),
	};
	
	/// <summary>
	/// Open disables its blockManager and the close path re-enables it, so block input is off while
	/// the dialogue is on screen.
	/// </summary>
	public StageModeManager stageModeManager ;
	
	/// <summary>
	/// Template row. It is kept hidden and only cloned, and every clone takes its parent, scale and
	/// base position from it.
	/// </summary>
	public TalkEventIndex indexOriginal ;
	/// <summary>
	/// One clone per line shown so far, in order. This keeps indexList[currentIndex] the newest
	/// row, and the count drives the scrolling in FixedUpdate.
	/// </summary>
	private List<TalkEventIndex> indexList = new List<TalkEventIndex>() ;
	/// <summary>
	/// -1 means no row is on screen. CreateIndex uses this to skip hiding a previous OK button.
	/// </summary>
	private int currentIndex = -1 ;
	/// <summary>
	/// Actions run once when the dialogue ends, or at once if Open finds no entry. The list is then
	/// cleared, so callers must add actions before that point.
	/// </summary>
	public List<System.Action> finishCallMethods = new List<System.Action>() ;

	private EventData eventData ;

	/// <summary>
	/// Vertical distance between rows. It also sets the scroll step, so spacing and scrolling stay
	/// aligned.
	/// </summary>
	private const float indexSpanY = 120.0f ;

	#region Key
	/// <summary>
	/// Indexed directly by the values in EventData.faces. Those values run from 0 to 7 in the
	/// table, matching these eight names.
	/// </summary>
	public static string[] faceSpriteNames = new string[]{
		"chara_user",
		"chara_normal_1",
		"chara_normal2_1",
		"chara_1",
		"chara_2",
		"chara_3",
		"chara_4",
		"chara_5" 
	} ;
	#endregion
	
	#region Methods
	void Start()
	{}
	/// <summary>
	/// Needs a matching entry before anything is shown. Outside stage mode, or with no match, it
	/// hides itself and finishes at once, so callers can always queue actions and call Open.
	/// </summary>
	public void Open( bool clearEventFlag )
	{
		// テンプレートは隠しておく
		indexOriginal.gameObject.SetActive(false);
		
		// 開いてる間はブロック操作禁止
		stageModeManager.blockManager.enabled = false ;
		
		if( WorldManager.worldMode == WorldManager.WorldMode.stage )
		{
			for( int i=0; i<eventDatas.Count; ++i )
			{
				if( eventDatas[i].stageNumber == WorldManager.GetStageNumber() && eventDatas[i].clearEventFlag == clearEventFlag )
				{
					eventData = eventDatas[i] ;
					gameObject.SetActive(true) ;
					
					// Starts at row 0. Later rows come from Next.
					CreateIndex(0) ;
					return ;
				}
			}
		}
		// Same close steps as the end of Next, minus row cleanup, because no rows were created.
		gameObject.SetActive(false) ;
		
		for( int i=0; i<finishCallMethods.Count; ++i )
		{
			finishCallMethods[i]() ;
		}
		finishCallMethods.Clear() ;
		stageModeManager.blockManager.enabled = true ;
	}
	
	/// <summary>
	/// Called for each confirm. It requires eventData, which only a matching Open sets. With 3
	/// talks, rows 0, 1 and 2 appear, and the next call sees 3 &lt;= 3 and closes.
	/// </summary>
	public void Next()
	{
		// 最後の会話だったら閉じる
		if( eventData.talks.Length <= currentIndex + 1 )
		{
			for( int i=0; i<indexList.Count; ++i )
			{
				// Rows are destroyed rather than reused, so the next Open starts from an empty
				// list and row 0 sits at the top again.
				GameObject.Destroy( indexList[i].gameObject ) ;
			}
			indexList.Clear() ;
			// Resetting to -1 stops the next CreateIndex from touching a destroyed row.
			currentIndex = -1 ;
			gameObject.SetActive(false) ;
			
			
			for( int i=0; i<finishCallMethods.Count; ++i )
			{
				finishCallMethods[i]() ;
			}
			finishCallMethods.Clear() ;
			
			stageModeManager.blockManager.enabled = true ;
			return ;
		}
		
		CreateIndex( currentIndex + 1 ) ;
	}
	
	/// <summary>
	/// Hides the previous row's OK button so only the newest row can be confirmed. It then clones
	/// the template for the given line and places it.
	/// </summary>
	private void CreateIndex( int indexNumber )
	{
		if( 0 <= currentIndex )
		{
			indexList[currentIndex].okButton.gameObject.SetActive(false) ;
		}
		currentIndex = indexNumber ;
		
		TalkEventIndex index = GameObject.Instantiate( indexOriginal ) as TalkEventIndex ;
		index.transform.parent     = indexOriginal.transform.parent ;
		index.transform.localScale = indexOriginal.transform.localScale ;
		// Rows whose face value is 0 shift 80 units right. Each row sits 120 units below the one
		// before, so row 2 lands 240 units below the template.
		index.transform.localPosition = indexOriginal.transform.localPosition + new Vector3( eventData.faces[currentIndex] == 0 ? 80f : 0f, currentIndex * -indexSpanY ) ;
		index.faceSprite.spriteName = faceSpriteNames[eventData.faces[currentIndex]] ;
		index.talkLabel.text = eventData.talks[currentIndex] ;
		index.gameObject.SetActive(true) ;
		// Added before the tween so FixedUpdate already counts this row while it slides in.
		indexList.Add( index ) ;

		// アニメーションで右から入ってくる感じ
		iTween.MoveFrom( index.gameObject, iTween.Hash(
			"islocal", true,
			"position", index.transform.localPosition + Vector3.right * 480f
		) ) ;
	}

	/// <summary>
	/// Empty Unity callback.
	/// </summary>
	void Update()
	{}
	/// <summary>
	/// With 5 or more rows, the panel eases 30% of the remaining distance per fixed step toward
	/// (count − 4) × 120 up. With 6 rows the goal is 240, so only the last four rows are kept in
	/// the window. With fewer rows it snaps back to zero.
	/// </summary>
	void FixedUpdate()
	{
		if(indexList.Count >= 5)
		{
			Vector3 goal = (Vector3.up * (indexList.Count - 4) * indexSpanY) ;
			transform.localPosition += ( goal - transform.localPosition ) * 0.3f ;
		}
		else
		{
			transform.localPosition = Vector3.zero ;
		}
	}
	#endregion
}
