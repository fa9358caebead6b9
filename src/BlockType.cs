/// <summary>
/// ブロックの種類
/// </summary>
public enum BlockType
{
	Normal,		// 色ブロック. 同じ色が2つ以上つながっていれば消せる
	Lock,		// 鍵付きの色ブロック. 隣で消すと鍵が外れてNormalになる
	Box,		// 木箱. 隣で消すと壊れる
	Ribbon,		// リボン. 隣で消すと外れる(ミッション)
	Enemy,		// エネミー. 隣で消すとダメージ
	Clover,		// クローバー. 隣で消すと取れる(ミッション)
	Seed,		// 種. 隣で消すと花になる
	FlowerA,	// 花. 隣で消すと取れる(ミッション)
	FlowerB,
	FlowerC,
	TimeBomb,	// 時限爆弾. タッチごとにカウントが減り、0で残りタッチが減る
	ClearBlock,	// 一番下まで落とすと取れる(ミッション)
	LineX,		// 横一列を消す色ブロック
	LineY,		// 縦一列を消す色ブロック
	Bomb,		// 3x3を消す
	Rainbow,	// 盤面で一番多い色をすべて消す
}
