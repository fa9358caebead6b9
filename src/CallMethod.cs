using UnityEngine;

/// <summary>
/// Inspector-set message target, so a method can be named in data instead of wired in code.
/// </summary>
[ System.Serializable ]
public class CallMethod
{
	/// <summary>
	/// メソッドを呼び出すオブジェクト.
	/// </summary>
	public GameObject	target;

	/// <summary>
	/// 呼び出すメソッド名.
	/// </summary>
	public string		methodName;

	/// <summary>
	/// メソッドに渡す文字列.
	/// </summary>
	public string		stringParam;

	public CallMethod () {}

	public CallMethod ( GameObject target, string methodName ) : this ( target, methodName, null ) {}

	public CallMethod ( GameObject target, string methodName, string stringParam )
	{
		this.target = target;
		this.methodName = methodName;
		this.stringParam = stringParam;
	}

	/// <summary>
	/// Same as Send (the name the Cross library callers use).
	/// </summary>
	public void Call ()
	{
		Send ();
	}

	/// <summary>
	/// 指定されたオブジェクトにメッセージを送信する.
	/// </summary>
	public void Send ()
	{
		Send ( stringParam );
	}

	/// <summary>
	/// 指定されたオブジェクトにメッセージを送信する.
	/// </summary>
	/// <param name="stringParam">String parameter.</param>
	public void Send ( string stringParam )
	{
		// With no target nothing is sent; a missing receiver method is ignored, not reported.
		if ( target != null ) {
			target.SendMessage ( methodName, stringParam, SendMessageOptions.DontRequireReceiver );
		}
	}
}
