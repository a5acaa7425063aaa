/*
 * Builds a flat, settable record of one parameter or security setting so it can be shown and
 * edited in a parameter tree. One constructor fills it from a property of a parameter group read
 * by reflection. Two others fill it from a stored parameter entry or a stored security entry. The
 * last builds a plain boolean node from a key and a description. Reflection on the property type
 * supplies the type name and the enum flag. For entity types it also supplies the list type name,
 * taken from a fresh instance's GetListInstance.
 */
using System;
using WellaVio.Data;
using WellaVio.Types;
using System.Reflection;

namespace WellaVio.Applications.Configs
{
    public class ParameterTreeItem : IWebCustomObject
    {
        long _parameterId;
        string _ValorAsString;
        string _Key;
        bool _IsGroup;
        public string _Type;
        public string _ListType;
        string _Descricao;
        string _Valor;
        long _postoId;
        long _aplicationId;
        string _postoName;
        string _aplicationName;
        bool _IsEnum;
        string _fullname;
        long _operatorId;
        string _operatorName;
        bool _bloquearAplicacao;
        bool _bloquearposto;
        bool _blockOperator;
        bool _bloquearNovo;
        
        public ParameterTreeItem() { }

        /// <summary>
        /// Describes the property o.Me of the group p. Key, description and the lock flags come
        /// from p, and every id starts at 0.
        /// </summary>
        public ParameterTreeItem(StandartParameterClass p, ObjectTreeItem<PropertyInfo> o)
        {
            // The item is a group when the property's own type derives from
            // StandartParameterClass.
            _IsGroup = o.Me.PropertyType.IsSubclassOf(typeof(StandartParameterClass));

            _Key = p.GetKeyName(o.Me);
            _Descricao = p.GetDescription(o.Me);
            _Type = o.Me.PropertyType.Name;
            _fullname = "";
            _IsEnum = false;
            _postoId = 0;
            _aplicationId = 0;
            _parameterId = 0;            
            _operatorId = 0;
            _bloquearAplicacao = p.GetBloquearAplicacao(o.Me);
            _bloquearposto = p.GetBloquearPosto(o.Me);
            _blockOperator = p.GetBloquearOperador(o.Me);
            // BloquearNovo becomes true once the number of stored entries for the key exceeds the
            // limit from p. For example, 3 entries against a limit of 2 give true, and against
            // 1000 give false.
            _bloquearNovo = p.GetParameters(_Key).Count > p.GetBloquearNovo(o.Me);

            // For value types and strings, the value is the ToString text. A null value returns
            // early and leaves Valor and ValorAsString null.
            if (o.Me.PropertyType.IsValueType || o.Me.PropertyType == typeof(string))
            {
                object d = p.GetPropertyValue(o.Me);
                if (d == null) return;

                _Valor = d.ToString();
                _ValorAsString = Valor;
            }
            else
            {
                // Other reference types get a value only when they implement IDBEntityBase. Valor
                // then holds the entity's ID and ValorAsString its display name.
                if (o.Me.PropertyType.GetInterface("IDBEntityBase") == null)
                    return;
                IDBEntityBase vd = p.GetPropertyValue(o.Me) as IDBEntityBase;
                if (vd != null)
                {
                    _Valor = vd.ID.ToString();
                    _ValorAsString = vd.DisplayName;
                }
                // A throwaway instance of the property type is created only to read the type name
                // of its list. This needs a public parameterless constructor, and it runs even
                // when the current value is null.
                object _aux = ((IDBEntityBase)Activator.CreateInstance(o.Me.PropertyType)).GetListInstance();
                if (_aux != null)
                    _ListType = _aux.GetType().Name;
            }
        }

        /// <summary>
        /// Builds a node from plain values with the type fixed to Boolean. The value, the names and
        /// the computer and application ids keep their defaults.
        /// </summary>
        public ParameterTreeItem(string Key, bool IsGroup, string Descricao)
        {
            _parameterId = 0;
            _IsGroup = IsGroup;
            _Key = Key;
            _Descricao = Descricao;
            _Type = typeof(bool).Name;
            _operatorId = 0;
        }        

        public ParameterTreeItem(bgAppParam map, ObjectTreeItem<PropertyInfo> o, string descricao, bool BloquearAplicacao, bool BloquearPosto, bool BloquearOperador, bool BloquearNovo)
        {
            // The last dot-separated segment of the entry key names the property looked up on the
            // group type. For example, the key "A.B.Port" looks up Port. That segment must name a
            // public property of the type.
            PropertyInfo _p = o.Me.PropertyType.GetProperty(map.Key.Split(".".ToCharArray())[map.Key.Split(".".ToCharArray()).Length - 1]);
            _parameterId = 0;
            _IsGroup = false;
            _Key = map.Key;
            _Descricao = descricao;
            _Type = _p.PropertyType.Name;
            _fullname = _p.PropertyType.FullName;
            _IsEnum = _p.PropertyType.IsEnum;

            _blockOperator = BloquearOperador;
            _bloquearAplicacao = BloquearAplicacao;
            _bloquearposto = BloquearPosto;
            _bloquearNovo = BloquearNovo;

            // A missing computer or application gives id 0 and an empty name. Otherwise the name
            // is looked up by id through the running application's config.
            _postoId = (map.Computer == null) ? 0 : map.Computer.ID;
            _aplicationId = (map.Application == null) ? 0 : map.Application.ID;
            _Valor = map.Value;
            _ValorAsString = Valor;
            _aplicationName = (map.Application == null) ? "" : bgApplicationBase.Config.App.getAplicationName(map.Application.ID);
            _postoName = (map.Computer == null) ? "" : bgApplicationBase.Config.App.getComputerName(map.Computer.ID);

            // The list type is taken from o.Me's type, and only when that type implements
            // IDBEntityBase.
            if (o.Me.PropertyType.GetInterface("IDBEntityBase") != null)
            {
                object _aux = ((IDBEntityBase)Activator.CreateInstance(o.Me.PropertyType)).GetListInstance();
                if (_aux != null)
                    _ListType = _aux.GetType().Name;
            }

            _operatorId = 0;
        }

        public ParameterTreeItem(bgAppSecurity mas, ObjectTreeItem<PropertyInfo> o, string descricao, bool BloquearAplicacao, bool BloquearPosto, bool BloquearOperador, bool BloquearNovo)
        {
            // Works like the parameter-entry constructor for a security entry. An operator takes
            // the place of the application, so the application id is always 0 and IsEnum is always
            // false.
            PropertyInfo _p = o.Me.PropertyType.GetProperty(mas.Key.Split(".".ToCharArray())[mas.Key.Split(".".ToCharArray()).Length - 1]);
            _parameterId = 0;
            _IsGroup = false;
            _Key = mas.Key;
            _Descricao = descricao;
            _blockOperator = BloquearOperador;
            _bloquearAplicacao = BloquearAplicacao;
            _bloquearposto = BloquearPosto;
            _bloquearNovo = BloquearNovo;
            _Type = _p.PropertyType.Name;
            _fullname = _p.PropertyType.FullName;
            _IsEnum = false;
            _postoId = (mas.Computer == null) ? 0 : mas.Computer.ID;
            _operatorId = (mas.Operator == null) ? 0 : mas.Operator.ID;
            _aplicationId = 0;
            _Valor = mas.Value;
            _ValorAsString = Valor;
            // AplicationName is set only when there is no operator.
            if (mas.Operator != null)
                _operatorName = bgApplicationBase.Config.App.getOperatorName(mas.Operator.ID);
            else
                _aplicationName = "";
            // The computer name is looked up by id, or left empty when no computer is linked.
            if (mas.Computer != null)
                _postoName = bgApplicationBase.Config.App.getComputerName(mas.Computer.ID);
            else
                _postoName = "";
        }

        public long ParameterId
        {
            get { return _parameterId; }
            set { _parameterId = value; }
        }

        /// <summary>
        /// ValorAsString is the text shown to the user. For entity values it holds the display name
        /// while Valor holds the ID.
        /// </summary>
        public string ValorAsString
        {
            get { return _ValorAsString; }
            set { _ValorAsString = value; }
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        public bool IsGroup
        {
            get { return _IsGroup; }
            set { _IsGroup = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string ListType
        {
            get { return _ListType; }
            set { _ListType = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }

        public string Valor
        {
            get { return _Valor; }
            set { _Valor = value; }
        }

        public long PostoId
        {
            get { return _postoId; }
            set { _postoId = value; }
        }

        public long AplicationId
        {
            get { return _aplicationId; }
            set { _aplicationId = value; }
        }

        public string PostoName
        {
            get { return _postoName; }
            set { _postoName = value; }
        }

        public string AplicationName
        {
            get { return _aplicationName; }
            set { _aplicationName = value; }
        }

        public bool IsEnum
        {
            get { return _IsEnum; }
            set { _IsEnum = value; }
        }

        public string FullName
        {
            get { return _fullname; }
            set { _fullname = value; }
        }

        public long OperatorId
        {
            get { return _operatorId; }
            set { _operatorId = value; }
        }

        public string OperadorName
        {
            get { return _operatorName; }
            set { _operatorName = value; }
        }

        public bool BloquearAplicacao
        {
            get { return _bloquearAplicacao; }
            set { _bloquearAplicacao = value; }
        }

        public bool BloquearPosto
        {
            get { return _bloquearposto; }
            set { _bloquearposto = value; }
        }

        public bool BlockOperator
        {
            get { return _blockOperator; }
            set { _blockOperator = value; }
        }

        public bool BloquearNovo
        {
            get { return _bloquearNovo; }
            set { _bloquearNovo = value; }
        }

        /// <summary>
        /// Returns a new ParameterTreeItemList. This is the same hook that the constructors call on
        /// entity types to find the name of their list type.
        /// </summary>
        public object GetListInstance()
        {
            return new ParameterTreeItemList();
        }
    }
}
