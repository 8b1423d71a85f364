/*
 * Declares attributes that tag fields and properties with names, labels, numeric ranges,
 * collection limits, foldout defaults, toggle-group markers and resource types with file
 * extensions. Each class only records its constructor arguments, unchecked, for whatever reads the
 * attributes by reflection.
 */
namespace IxmeZa
{
	using System;

	/// <summary>
	/// AllowMultiple is true only here, so one member may carry several VisibleAttribute entries,
	/// each with its own Name; every other attribute in this file may appear at most once per
	/// member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class VisibleAttribute : Attribute
	{
		public VisibleAttribute(string name)
		{
			this.Name = name;
		}

		/// <summary>
		/// The private setter fixes the value once the attribute is built, as with the other
		/// auto-properties in this file.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class PrevisibleAttribute : Attribute
	{
		public PrevisibleAttribute(string name)
		{
			this.Name = name;
		}

		public string Name
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// It carries no data, so its presence alone is the signal, as with ToggleGroupEndAttribute,
	/// DebugModeProperty and UseCardNameSearchPopup.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class EnumMaskAttribute : Attribute
	{
		public EnumMaskAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ResourcePathAttribute : Attribute
	{
		/// <summary>
		/// Pairs a System.Type with an extension string, both stored exactly as passed.
		/// </summary>
		public ResourcePathAttribute(Type resourceType, string fileExt)
		{
			this.ResourceType = resourceType;
			this.FileExtension = fileExt;
		}

		public Type ResourceType
		{
			get;
			private set;
		}

		public string FileExtension
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CustomLabelAttribute : Attribute
	{
		public CustomLabelAttribute(string label)
		{
			this.Label = label;
		}

		public string Label
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class FloatRangeAttribute : Attribute
	{
		/// <summary>
		/// Min and Max are stored unchecked, so a reversed pair such as (5f, 1f) is kept as given.
		/// </summary>
		public FloatRangeAttribute(float min, float max)
		{
			this.Min = min;
			this.Max = max;
		}

		public float Min
		{
			get;
			private set;
		}

		public float Max
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class IntRangeAttribute : Attribute
	{
		public IntRangeAttribute(int min, int max)
		{
			this.Min = min;
			this.Max = max;
		}

		public int Min
		{
			get;
			private set;
		}

		public int Max
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CollectionLimitAttribute : Attribute
	{
		public CollectionLimitAttribute(int max)
		{
			this.Max = max;
		}

		public int Max
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class DefaultFoldoutAttribute : Attribute
	{
		public DefaultFoldoutAttribute(bool defaultValue)
		{
			this.DefaultFoldout = defaultValue;
		}

		public bool DefaultFoldout
		{
			get;
			private set;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ToggleGroupBeginAttribute : Attribute
	{
		/// <summary>
		/// Unlike the other attributes' values, this is a public field and stays writable after
		/// construction.
		/// </summary>
		public ToggleActive ToggleActiveType;

		public ToggleGroupBeginAttribute(ToggleActive toggleActiveType)
		{
			this.ToggleActiveType = toggleActiveType;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ToggleGroupEndAttribute : Attribute
	{
		public ToggleGroupEndAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class DebugModeProperty : Attribute
	{
		public DebugModeProperty()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class UseCardNameSearchPopup : Attribute
	{
		public UseCardNameSearchPopup()
		{
		}
	}
}
