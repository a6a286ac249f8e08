using System.Reflection;

[Obfuscation(Exclude=true)]
public partial class RoleTemplate
{
	public int Job;
	public string Name;
	public string Introduction;
	public int Quality;
	public int Level;
	public int HP;
	public int GoldAdd;
	public int ScoreAdd;
	public int ItemAdd;
	public int PowerType;
	public int PowerValue;
	public string ResourceName;
	public string PowerDescription;

	public RoleTemplate()
	{
	}

	/// <summary>
	/// 产生增加宝箱概率
	/// </summary>
	/// <returns></returns>
	public int EffectMagicBoxRate()
	{
		int add = 0;
		if (this.PowerType == 1)
		{
			add += this.PowerValue;
		}
		return add;
	}

	/// <summary>
	/// 产生飞行效果
	/// </summary>
	/// <returns></returns>
	public bool IsEffectFly()
	{
		return (this.PowerType == 2);
	}

	/// <summary>
	/// 产生复活效果
	/// </summary>
	/// <returns></returns>
	public bool IsEffectRelive()
	{
		return (this.PowerType == 3);
	}

	/// <summary>
	/// 产生磁力效果
	/// </summary>
	/// <returns></returns>
	public bool IsEffectMagnet()
	{
		return (this.PowerType == 4);
	}

	/// <summary>
	/// 产生免疫效果
	/// </summary>
	/// <returns></returns>
	public bool IsEffectImmune()
	{
		return (this.PowerType == 5);
	}

	/// <summary>
	/// 产生金币效果
	/// </summary>
	/// <returns></returns>
	public bool IsEffectGold()
	{
		return (this.PowerType == 6);
	}
}
