/*
 * Attribute that tags a parameter property with a description, three boolean flags and an integer.
 * All of them are fixed at construction and exposed read-only.
 */
using System;

namespace WellaVio.Applications.Configs
{
    public class ParameterDescriptionAttribute : Attribute
    {
        string _Description;
        bool _BloquearAplicacao;
        bool _BolquearPosto;
        bool _BloquearOperador;
        int _BloquearNovo;

        public string Description
        {
            get { return _Description; }
        }

        public bool BloquearAplicacao
        {
            get { return _BloquearAplicacao; }
        }

        public bool BolquearPosto
        {
            get { return _BolquearPosto; }
        }

        public bool BloquearOperador
        {
            get { return _BloquearOperador; }
        }

        public int BloquearNovo
        {
            get { return _BloquearNovo; }
        }

        /// <summary>
        /// The one-argument form leaves the three flags false and sets BloquearNovo to 1000.
        /// </summary>
        public ParameterDescriptionAttribute(String Description)
            : this(Description, false, false, false, 1000)
        { }

        /// <summary>
        /// Each argument is stored unchanged. The integer is not checked, so zero or negative
        /// values are kept as given.
        /// </summary>
        public ParameterDescriptionAttribute(String Description, bool bloquearAplicacao, bool bolquearPosto, bool bloquearOperador, int bloquearNovo)
        {
            _Description = Description;
            _BloquearAplicacao = bloquearAplicacao;
            _BolquearPosto = bolquearPosto;
            _BloquearOperador = bloquearOperador;
            _BloquearNovo = bloquearNovo;
        }
    }
}
