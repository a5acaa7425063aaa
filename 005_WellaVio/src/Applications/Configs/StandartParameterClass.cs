/*
 * Maps the public writable properties of a subclass onto string-keyed settings, which are read and
 * written through the abstract DoGetProperty and DoSaveProperty hooks. Load must run first:
 * LoadPropertiesInfo builds and caches the PropertyInfo tree, creating and linking any nested
 * group instances, and LoadPropertyValues then parses each key's stored text into its typed
 * property. A nested group's keys are dotted paths built by GetKeyName through the Parent links,
 * for example "Group.Prop" or "Outer.Inner.Prop". Save walks the same tree back out, and the
 * lookup methods search it depth-first by key, descending into each group.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using WellaVio.Strings;
using WellaVio.Types;

namespace WellaVio.Applications.Configs
{
	public abstract class StandartParameterClass
	{
        /// <summary>
        /// New uses this to build instances of IParsable property types; while it is unset, New
        /// returns null for those types and ParseProperty then has nothing to parse into.
        /// </summary>
        public static CreateInstanceDelegate OnCreateInstance;
		/// <summary>
		/// Read by GetName to prefix the type name of a nested group.
		/// </summary>
		private Type _ParentType;
		/// <summary>
		/// Followed by GetKeyName to find the group property that holds this instance and prefix
		/// its key.
		/// </summary>
		private StandartParameterClass _Parent;
		/// <summary>
		/// Cached by LoadPropertiesInfo; every method that iterates it needs Load to have run
		/// first.
		/// </summary>
		private ObjectTree<PropertyInfo> _Properties;
		/// <summary>
		/// Save calls this overload with each leaf's dotted key and its text form.
		/// </summary>
		public abstract void DoSaveProperty(string Key, string Value);
		public abstract void DoSaveProperty(string Key, Infos.IComputerBase Posto, Infos.IApplicationBase App, string Value);
		public abstract void DoSaveProperty(string Key, Infos.IComputerBase Posto, Infos.IOperatorBase Op, string Value);
		/// <summary>
		/// Text for a dotted key. Null or empty means no stored value, and LoadPropertyValues then
		/// keeps a non-string property's default.
		/// </summary>
		public abstract string DoGetProperty(string Key);
		public abstract void InitList();
		/// <summary>
		/// The parameterless constructor leaves this as QualifiedBy.Type.
		/// </summary>
		QualifiedBy _Qualifier = QualifiedBy.Type;
		public StandartParameterClass()
		{
		}
		public StandartParameterClass(QualifiedBy qualifier)
		{
			_Qualifier = qualifier;
		}
		public QualifiedBy Qualifier
		{
			get { return _Qualifier; }
		}
		/// <summary>
		/// The order matters: LoadPropertyValues iterates _Properties.Items, which only exists
		/// after LoadPropertiesInfo.
		/// </summary>
		public void Load()
		{
			LoadPropertiesInfo();
			LoadPropertyValues();
		}
		internal Type ParentType
		{
			get { return _ParentType; }
			set { _ParentType = value; }
		}
		internal StandartParameterClass Parent
		{
			get { return _Parent; }
			set { _Parent = value; }
		}
		public ObjectTree<PropertyInfo> Properties
		{
			get { return _Properties; }
		}
		/// <summary>
		/// Runs once per instance; a later call returns the cached tree. Group properties get their
		/// own tree grafted in as child nodes. Parseable properties record their current value as
		/// the default. Any other property type throws.
		/// </summary>
		ObjectTree<PropertyInfo> LoadPropertiesInfo()
		{
			if (_Properties != null) return _Properties;
			_Properties = new ObjectTree<PropertyInfo>();
			_Properties.AddRange(this.GetProperties());
			foreach (ObjectTreeItem<PropertyInfo> pro in _Properties)
			{
				if (pro.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{
					// A group instance already set by the subclass (for example in its
					// constructor) is kept, and builds its tree like a new one. Only a null
					// group is replaced.
					StandartParameterClass spc = pro.Me.GetValue(this, null) as StandartParameterClass;
					if (spc == null)
					{
						spc = Activator.CreateInstance(pro.Me.PropertyType) as StandartParameterClass;
						pro.Me.SetValue(this, spc, null);
					}
					spc.ParentType = this.GetType();
					spc.Parent = this;
					// Builds the child's tree before its items are copied into this group node.
					spc.LoadPropertiesInfo();
					pro.Nodes.AddRange(spc._Properties.Items);
					// Makes each grafted child item point back to this group's item.
					SetParent(spc._Properties, pro);
				}
				else if (CanBeParsed(pro.Me.PropertyType))
				{
					// This is captured before LoadPropertyValues overwrites the property, so
					// GetDefaultValue returns the initializer or constructor value.
					pro.DefaltValue = pro.Me.GetValue(this, null);
				}
				else
				{
					// Reached for any property that is neither a group nor a value type, string or
					// IParsable, such as a List.
					throw new Exception("As propriedades Tem de Ser do Tipo ValueType ou Implementarem o interface IParsable");
				}
			}

			return _Properties;
		}
		/// <summary>
		/// Groups recurse with their own instance, so their keys come out dotted.
		/// </summary>
		public void LoadPropertyValues()
		{
			foreach (PropertyInfo pro in _Properties.Items)
			{
				string PropKeyName = pro.Name;
				if (pro.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{
					(pro.GetValue(this, null) as StandartParameterClass).LoadPropertyValues();
				}
				else
				{
					string StringValue = GetValue(pro);
					// A string or ValueType-typed property is always assigned, even when no text
					// is stored, and so becomes the "" or zero that New gives. Other types are
					// skipped on empty text and keep their default. Example: an int initialised to
					// 5 with nothing stored stays 5.
					if ((pro.PropertyType == typeof(string) || pro.PropertyType == typeof(System.ValueType))
						|| !string.IsNullOrEmpty(StringValue))
					{
						object PropValue = New(pro.PropertyType);

						object parsedPropValue = ParseProperty( pro, PropValue, StringValue);
						// Exceptions from a setter are caught, so the remaining properties still
						// load.
						try
						{
							if ( pro.CanWrite )
								pro.SetValue(this, parsedPropValue, null);
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// With null or empty text the incoming PropValue is returned unchanged: the fresh value
		/// of New, from LoadPropertyValues and SetPropertyValue(string, string) alike.
		/// </summary>
		private static object ParseProperty(PropertyInfo pro, object PropValue, string StringValue)
		{
			// The branches are tried in order. An IParsable instance is filled in place by Parse.
			// An enum is parsed from its name or numeric text. Other value types go through
			// Convert.ChangeType, which uses the current culture, so "1.5" versus "1,5" depends on
			// it.
			if (!string.IsNullOrEmpty(StringValue))
			{
				if (StandartParameterClass.IsParsable(pro.PropertyType))
				{
					if (PropValue != null)
						((IParsable)PropValue).Parse(StringValue);
				}
				else if (pro.PropertyType.IsEnum)
				{
					PropValue = Enum.Parse(pro.PropertyType, StringValue);
				}
				else if (pro.PropertyType.IsSubclassOf(typeof(System.ValueType)))
				{
					if (pro.PropertyType == typeof(bool))
					{
						// Convert.ChangeType to bool accepts only "true"/"false" text, so stored
						// "1"/"0" are mapped first.
						if (StringValue == "1") StringValue = "true";
						if (StringValue == "0") StringValue = "false";
					}
					PropValue = Convert.ChangeType(StringValue, pro.PropertyType);
				}
				else if (pro.PropertyType == typeof(string))
					PropValue = StringValue;

			}

			return PropValue;
		}

		/// <summary>
		/// Only the direct items of the given tree are re-parented, one level.
		/// </summary>
		private void SetParent(ObjectTree<PropertyInfo> objectTree, ObjectTreeItem<PropertyInfo> prop)
		{
			foreach (ObjectTreeItem<PropertyInfo> item in objectTree)
				item.Parent = prop;
		}
		public string GetDescription(PropertyInfo propertyInfo)
		{
			// Returns "" when the property has no ParameterDescriptionAttribute. The three
			// Get‑Bloquear flag readers below follow the same pattern and default to false.
			Attribute atribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ParameterDescriptionAttribute));
			if (atribute != null)
			{
				ParameterDescriptionAttribute parameterDescription = atribute as ParameterDescriptionAttribute;
				if (parameterDescription != null)
					return parameterDescription.Description;
			}
			return "";
		}
		public bool GetBloquearAplicacao(PropertyInfo propertyInfo)
		{
			Attribute atribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ParameterDescriptionAttribute));
			if (atribute != null)
			{
				ParameterDescriptionAttribute parameterDescription = atribute as ParameterDescriptionAttribute;
				if (parameterDescription != null)
					return parameterDescription.BloquearAplicacao;
			}
			return false;
		}
		public bool GetBloquearPosto(PropertyInfo propertyInfo)
		{
			Attribute atribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ParameterDescriptionAttribute));
			if (atribute != null)
			{
				ParameterDescriptionAttribute parameterDescription = atribute as ParameterDescriptionAttribute;
				if (parameterDescription != null)
					return parameterDescription.BolquearPosto;
			}
			return false;
		}
		public bool GetBloquearOperador(PropertyInfo propertyInfo)
		{
			Attribute atribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ParameterDescriptionAttribute));
			if (atribute != null)
			{
				ParameterDescriptionAttribute parameterDescription = atribute as ParameterDescriptionAttribute;
				if (parameterDescription != null)
					return parameterDescription.BloquearOperador;
			}
			return false;
		}
		/// <summary>
		/// Defaults to 1000 when no attribute is present. The configuration listings compare this
		/// value with the count of stored entries for a key: with 1000 and 3 entries the item is
		/// flagged true.
		/// </summary>
		public int GetBloquearNovo(PropertyInfo propertyInfo)
		{
			Attribute atribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ParameterDescriptionAttribute));
			if (atribute != null)
			{
				ParameterDescriptionAttribute parameterDescription = atribute as ParameterDescriptionAttribute;
				if (parameterDescription != null)
					return parameterDescription.BloquearNovo;
			}
			return 1000;
		}
		/// <summary>
		/// The class's own Properties and Icon members are excluded, and so are read-only
		/// properties.
		/// </summary>
		private IEnumerable<PropertyInfo> GetProperties()
		{
			List<PropertyInfo> list = new List<PropertyInfo>();
			foreach (PropertyInfo pro in this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))

				if (pro.Name != "Properties" && pro.Name != "Icon" && pro.CanWrite)
				{
					// An inherited property whose name is redeclared on the runtime type is
					// dropped, so each name is listed once, from the most-derived declaration.
					if (pro.DeclaringType == this.GetType())
						list.Add(pro);
					else if (!this.IsOverrided(pro))
						list.Add(pro);
				}
			return list;
		}
		private bool IsOverrided(PropertyInfo pro)
		{

			foreach (PropertyInfo p in this.GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
			{
				if (p.Name == pro.Name)
					return true;
			}
			return false;
		}
		/// <summary>
		/// The interface is matched by its simple name "IParsable", so any interface of that name
		/// qualifies.
		/// </summary>
		public static bool CanBeParsed(Type type)
		{
			return type.IsSubclassOf(typeof(ValueType)) || type.GetInterface("IParsable") != null || type == typeof(string);
		}
		public static bool IsParsable(Type type)
		{
			return type.GetInterface("IParsable") != null;
		}
		/// <summary>
		/// IParsable types come from OnCreateInstance, and its exceptions are wrapped. Value types
		/// get their default (0, false, the zero enum value). String gets "". Anything else gets
		/// null.
		/// </summary>
		internal object New(Type type)
		{
			object value = null;
			if (IsParsable(type))
			{
				try
				{
					if (OnCreateInstance != null)
						value = OnCreateInstance(type);
				}
				catch (Exception exception)
				{
					throw new Exception("Can Create type:" + type.ToString(), exception);
				}
				return value;
			}
			else if (type.IsSubclassOf(typeof(ValueType)))
				return Activator.CreateInstance(type);
			else if (type == typeof(string))
				return "";
			return null;
		}
		/// <summary>
		/// Needs Load first. A null leaf is written as "", and groups save their own leaves under
		/// their dotted keys.
		/// </summary>
		public void Save()
		{

			foreach (ObjectTreeItem<PropertyInfo> prop in _Properties)
			{
				if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{
					((StandartParameterClass)prop.Me.GetValue(this, null)).Save();
				}
				else
				{
					object o = prop.Me.GetValue(this, null);
					string value;
					if (o == null)
						value = "";
					else if (o is IParsable)
						value = ((IParsable)o).GetString();
					else if (o is System.ValueType)
						value = o.ToString();
					else if (o is string)
						value = o.ToString();
					else
						throw new Exception("As propriedades Tem de Ser do Tipo ValueType \\r\\nou Implementarem o interface IParsable");

					DoSaveProperty(GetKeyName(prop.Me), value);
				}
			}
		}
		string GetValue(PropertyInfo pro)
		{
			return DoGetProperty(GetKeyName(pro));
		}

		/// <summary>
		/// Only items enumerated from this instance's tree are compared, using the full dotted key;
		/// null when none match.
		/// </summary>
		public object GetDefaultValue(string Chave)
		{
			foreach (ObjectTreeItem<PropertyInfo> prop in _Properties)
			{
				if (GetKeyName(prop.Me) == Chave)
					return prop.DefaltValue;
			}
			return null;
		}
		/// <summary>
		/// Example: a root whose property Group holds this instance gives "Group.Prop" for Prop.
		/// With one more level of nesting it gives "Outer.Inner.Prop". A root instance, which has
		/// no Parent, gives just the name.
		/// </summary>
		public virtual string GetKeyName(PropertyInfo pro)
		{
			// A group's properties are keyed under the group's own key: "Group.Prop".
			if (Parent != null)
				foreach (ObjectTreeItem<PropertyInfo> group in Parent.Properties)
					if (group.Me.GetValue(Parent, null) == this)
						return (string)Parent.GetKeyName(pro, group.Me);
			return pro.Name;
		}
		void LoadInfo()
		{
			_Properties.AddRange(this.GetType().GetProperties());
			foreach (ObjectTreeItem<PropertyInfo> prop in _Properties)
			{
				if (prop.Me.PropertyType.IsSubclassOf(typeof(ParameterClass)))
					prop.Nodes.AddRange(prop.Me.PropertyType.GetProperties());
			}
		}
		protected virtual string GetName()
		{
			// Without a ParentType this is the full type name; otherwise it is
			// "ParentFullName.ChildName".
			if (ParentType == null)
				return GetType().ToString();
			return String.Format("{0}.{1}", ParentType.ToString(), GetType().Name);
		}

		public virtual System.Drawing.Icon Icon
		{
			get { return null; }
		}



		/// <summary>
		/// A depth-first search. A key that names a group returns items wrapping that group's
		/// properties, while a key that names a leaf is passed over. Returns null when nothing is
		/// found.
		/// </summary>
		public ParameterTreeItemList GetProperty22(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				System.Diagnostics.Debug.WriteLine("Name:" + GetKeyName(prop.Me));
				if (GetKeyName(prop.Me) == Key)
				{
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						StandartParameterClass value = prop.Me.GetValue(this, null) as StandartParameterClass;
						foreach (ObjectTreeItem<PropertyInfo> subprop in value.Properties)
							lista.Add(new ParameterTreeItem(value, subprop));
						return lista;
					}
				}
				else
				{
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						ParameterTreeItemList list = (prop.Me.GetValue(this, null) as StandartParameterClass).GetProperty22(Key);
                        if (list != null)
                        {
                            return list;
                        }

					}
				}
			}
			return null;
		}
		/// <summary>
		/// Walks the global Params tree and stops at the first group whose key starts with Key, so
		/// a prefix such as "Rede" also matches "RedeX". Each leaf gets one item per stored entry
		/// with its dotted key, carrying the attribute flags and whether the cap exceeds the entry
		/// count. Nested groups are added as plain items. Returns an empty list when no group
		/// matches.
		/// </summary>
		public ParameterTreeItemList GetParameters4Configuration(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in bgApplicationBase.Config.Params.Properties)
			{
				if (GetKeyName(prop.Me).StartsWith(Key) && prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{
					StandartParameterClass value = prop.Me.GetValue(this, null) as StandartParameterClass;
					foreach (ObjectTreeItem<PropertyInfo> subprop in value.Properties)
					{
						if (!subprop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
						{
							// The full entry list is fetched again for every leaf property of the
							// group.
							List<bgAppParam> all = bgApplicationBase.Config.Parameters_GetAll();
							foreach (bgAppParam bgpp in all)
							{
								if (this.GetKeyName(subprop.Me, prop.Me).Equals(bgpp.Key))
								{
									ParameterTreeItem pp = new ParameterTreeItem(bgpp, prop, bgApplicationBase.Config.Params.GetDescription(subprop.Me),
										 bgApplicationBase.Config.Params.GetBloquearAplicacao(subprop.Me), bgApplicationBase.Config.Params.GetBloquearPosto(subprop.Me), bgApplicationBase.Config.Params.GetBloquearOperador(subprop.Me), bgApplicationBase.Config.Params.GetBloquearNovo(subprop.Me) > this.GetNumberList(all, bgpp.Key));
									lista.Add(pp);
								}
							}

						}
						else
							lista.Add(new ParameterTreeItem(value, subprop));
					}
					return lista;
				}
			}
			return lista;
		}
		/// <summary>
		/// Counts the entries whose key is equal to key; three rows keyed "G.P" give 3.
		/// </summary>
		public int GetNumberList(List<bgAppParam> lista, string key)
		{
			int i = 0;
			for (int c = 0; c < lista.Count; c++)
			{
				if (lista[c].Key == key)
					i++;
			}
			return i;
		}
		/// <summary>
		/// Depth-first; the first property, group or leaf, whose key matches is wrapped with this
		/// instance as owner; null when none matches.
		/// </summary>
		public ParameterTreeItem GetValue(string key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				if (GetKeyName(prop.Me) == key)
					return new ParameterTreeItem(this, prop);
				else
				{
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						ParameterTreeItem list = (prop.Me.GetValue(this, null) as StandartParameterClass).GetValue(key);
                        if (list != null)
                        {
                            return list;
                        }

					}
				}
			}
			return null;
		}
		/// <summary>
		/// Unlike GetValue, a matching group is wrapped with the group instance itself. Parent
		/// links are set again before recursing so keys inside the child are dotted.
		/// </summary>
		public ParameterTreeItem GetParameter(string Key)
		{
			
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				StandartParameterClass value = this;
				if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					value = prop.Me.GetValue(this, null) as StandartParameterClass;
				if (GetKeyName(prop.Me) == Key)
					return new ParameterTreeItem(value, prop);
				else
				{
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						StandartParameterClass spc = prop.Me.GetValue(this, null) as StandartParameterClass;
						spc.Parent = this;
						spc.ParentType = this.GetType();
						ParameterTreeItem list = spc.GetParameter(Key);
                        if (list != null)
                        {
                            return list;
                        }

					}
				}
			}
			return null;
		}
		/// <summary>
		/// On a match, items are built from the node's grafted child PropertyInfos. Returns null,
		/// not an empty list, when no key matches anywhere.
		/// </summary>
		public ParameterTreeItemList GetParameters(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				if (GetKeyName(prop.Me) == Key)
				{
					StandartParameterClass value;
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						value = prop.Me.GetValue(this, null) as StandartParameterClass;
						value.Parent = this;
						value.ParentType = this.GetType();
					}
					else
						value = this;
					foreach (PropertyInfo subprop in prop.Nodes)
						lista.Add(new ParameterTreeItem(value, new ObjectTreeItem<PropertyInfo>(subprop)));
					return lista;
				}
				else
				{
					if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
					{
						StandartParameterClass spc = (prop.Me.GetValue(this, null) as StandartParameterClass);
						spc.Parent = this;
						spc.ParentType = this.GetType();
						ParameterTreeItemList list = spc.GetParameters(Key);
                        if (list != null)
                        {
                            return list;
                        }

					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans only the top level of the global Security tree, matching against keys built by
		/// this instance.
		/// </summary>
		public ParameterTreeItem GetSecurity(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in bgApplicationBase.Config.Security.Properties)
			{
				if (GetKeyName(prop.Me) == Key)
					return new ParameterTreeItem(this, prop);
			}
			return null;
		}



		/// <summary>
		/// Like GetParameters4Configuration, but it uses this instance's own properties, needs an
		/// exact key, and skips nested groups.
		/// </summary>
		public ParameterTreeItemList GetSubParameters(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				if (GetKeyName(prop.Me) == Key && prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{

					StandartParameterClass value = prop.Me.GetValue(this, null) as StandartParameterClass;
					foreach (ObjectTreeItem<PropertyInfo> subprop in value.Properties)
					{
						if (!subprop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
						{
							List<bgAppParam> all = bgApplicationBase.Config.Parameters_GetAll();
							foreach (bgAppParam bgpp in all)
							{


								if (this.GetKeyName(subprop.Me, prop.Me).Equals(bgpp.Key))
									lista.Add(new ParameterTreeItem(bgpp, prop, bgApplicationBase.Config.Params.GetDescription(subprop.Me), bgApplicationBase.Config.Params.GetBloquearAplicacao(subprop.Me), bgApplicationBase.Config.Params.GetBloquearPosto(subprop.Me), bgApplicationBase.Config.Params.GetBloquearOperador(subprop.Me), bgApplicationBase.Config.Params.GetBloquearNovo(subprop.Me) > this.GetNumberList(all, bgpp.Key)));
							}

						}
					}
					return lista;
				}
			}
			return lista;
		}

		/// <summary>
		/// Same scheme as GetSubParameters, but with the security entries; the description and
		/// flags still come from the property attributes.
		/// </summary>
		public ParameterTreeItemList GetSecurities4Configuration(string Key)
		{
			ParameterTreeItemList lista = new ParameterTreeItemList();
			foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
			{
				if (GetKeyName(prop.Me) == Key && prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
				{

					StandartParameterClass value = prop.Me.GetValue(this, null) as StandartParameterClass;
					foreach (ObjectTreeItem<PropertyInfo> subprop in value.Properties)
					{
						if (!subprop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
						{
							List<bgAppSecurity> all = bgApplicationBase.Config.Security_GetAll();
							foreach (bgAppSecurity bgpp in all)
							{


								if (this.GetKeyName(subprop.Me, prop.Me).Equals(bgpp.Key))
									lista.Add(new ParameterTreeItem(bgpp, prop, bgApplicationBase.Config.Params.GetDescription(subprop.Me), bgApplicationBase.Config.Params.GetBloquearAplicacao(subprop.Me), bgApplicationBase.Config.Params.GetBloquearPosto(subprop.Me), bgApplicationBase.Config.Params.GetBloquearOperador(subprop.Me), bgApplicationBase.Config.Params.GetBloquearNovo(subprop.Me) > this.GetNumberList(all, bgpp.Key)));
							}

						}
					}
					return lista;
				}
			}
			return lista;
		}
		private int GetNumberList(List<bgAppSecurity> lista, string key)
		{
			int i = 0;
			for (int c = 0; c < lista.Count; c++)
			{
				if (lista[c].Key == key)
					i++;
			}
			return i;
		}
		object GetKeyName(PropertyInfo pro, PropertyInfo parentPro)
		{
            if (pro == null)
            {
                return String.Format("{0}.{1}", GetName(), pro.Name);
            }

            // The result is the parent property's own key followed by the child's name.
            int ind = this.Properties.Items.IndexOf(pro);
			return String.Format("{0}.{1}", GetKeyName(parentPro)
				, pro.Name);

		}

        /// <summary>
        /// Depth-first; assigns the first matching leaf at this level and stops, while a matching
        /// group is never assigned. The search still visits every non-matching group. A value of
        /// the wrong type makes the reflection setter throw.
        /// </summary>
        public void SetPropertyValue(string Key, object o)
        {
            foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
            {
                if (GetKeyName(prop.Me) == Key)
                {
                    if (!prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
                    {
                        prop.Me.SetValue(this, o, null);
                        break;
                    }
                }
                else
                {
                    if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
                        (prop.Me.GetValue(this, null) as StandartParameterClass).SetPropertyValue(Key, o);
                }
            }
        }

        /// <summary>
        /// An unknown key does nothing. Empty text yields New's fresh value, so "" for an int
        /// property sets 0.
        /// </summary>
        public void SetPropertyValue(string Key, string value)
        {
            var prop = this.GetPropertyInfo(Key);
            if (prop == null) return;
            var parsedPropValue = ParseProperty(prop, New(prop.PropertyType), value);

            this.SetPropertyValue(Key, parsedPropValue);
        }

        /// <summary>
        /// A group's key yields null. A leaf whose value is null inside a group cannot be told
        /// apart from no match, so the search goes on.
        /// </summary>
        public object GetPropertyValue(string Key)
        {
            foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
            {
                if (GetKeyName(prop.Me) == Key)
                {
                    return prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass))
                        ? null
                        : prop.Me.GetValue(this, null);
                }
                else
                {
                    if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
                    {
                        object value = (prop.Me.GetValue(this, null) as StandartParameterClass).GetPropertyValue(Key);
                        if (value != null)
                            return value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first; returns the PropertyInfo of the first property, group or leaf, whose dotted
        /// key matches, or null.
        /// </summary>
        public PropertyInfo GetPropertyInfo(string Key)
        {
            foreach (ObjectTreeItem<PropertyInfo> prop in this.Properties)
            {
                // Writes each visited property name to the debug output.
                System.Diagnostics.Debug.WriteLine(prop.Me.Name);
                if (GetKeyName(prop.Me) == Key)
                {
                    return prop.Me;
                }

                if (prop.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass)))
                {
                    PropertyInfo pi = (prop.Me.GetValue(this, null) as StandartParameterClass)
                                                .GetPropertyInfo(Key);

                    if (pi != null)
                    {
                        return pi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Goes through the dotted key, so for a nested property this instance must be its group or
        /// one of its ancestors.
        /// </summary>
        public object GetPropertyValue(PropertyInfo propertyInfo)
        {
            return this.GetPropertyValue(this.GetKeyName(propertyInfo));
        }
	}


}
