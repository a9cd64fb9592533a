/*
 * Integer spinner built from a text box and up and down repeat buttons around one Value dependency
 * property. Buttons and arrow keys step Value by Increment, and typed text is parsed into Value.
 * Every Value change rewrites the text and raises ValueChanged. The Value setter clamps to
 * MinValue and MaxValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ForcePlatform.Controls
{
    #nullable disable
    public partial class NumericUpDown : UserControl
    {        
        /// <summary>
        /// Binds two-way by default and starts at 0. Bindings and SetValue write here directly and
        /// skip the clamp in the Value setter.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value", typeof(int), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(
                    0,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValueChanged));

        private int _minValue;
        private int _maxValue = 100;
        private int _increment = 1;

        public event RoutedPropertyChangedEventHandler<int> ValueChanged;        

        public NumericUpDown()
        {
            InitializeComponent();
            // Replacing the initially empty text raises TextChanged, which parses it into Value.
            ValueBox.Text = _minValue.ToString();
        }

        // -----------------------
        // Propiedades
        // -----------------------

        public int MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                // Rewriting the text runs TextChanged, which clamps Value through the setter: with
                // Value 3, setting MinValue to 10 turns both the text and Value into 10.
                if (Convert.ToInt32(ValueBox.Text) < _minValue)
                    ValueBox.Text = _minValue.ToString();
            }
        }

        public int MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                if (Convert.ToInt32(ValueBox.Text) > _maxValue)
                    ValueBox.Text = _maxValue.ToString();
            }
        }

        public int Increment
        {
            get => _increment;
            set
            {
                _increment = value;
                if (_increment <= 0)
                    _increment = 1;
            }
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set
            {
                // Example: MaxValue 100, Increment 5 and Value 98; the up button asks for 103 and
                // 100 is stored.
                if (value < _minValue) value = _minValue;
                if (value > _maxValue) value = _maxValue;
                SetValue(ValueProperty, value);
            }
        }

        // -----------------------
        // Callback de cambios
        // -----------------------

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDown)d;
            int newVal = (int)e.NewValue;
            int oldVal = (int)e.OldValue;

            // Actualizar TextBox sin volver a disparar TextChanged
            control.ValueBox.TextChanged -= control.TextBox_TextChanged;
            // Without the detach, this assignment would re-enter TextBox_TextChanged and set Value
            // again.
            control.ValueBox.Text = newVal.ToString();
            control.ValueBox.TextChanged += control.TextBox_TextChanged;

            // Raised for changes from any source (buttons, typing or binding), with the old and
            // new values.
            control.ValueChanged?.Invoke(control, new RoutedPropertyChangedEventArgs<int>(oldVal, newVal));
        }

        // -----------------------
        // Lógica de incremento/decremento
        // -----------------------

        private void IncrementValue() => Value += _increment;
        private void DecrementValue() => Value -= _increment;

        private void ButtonUP_Click(object sender, RoutedEventArgs e) => IncrementValue();
        private void ButtonDown_Click(object sender, RoutedEventArgs e) => DecrementValue();

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up) IncrementValue();
            if (e.Key == System.Windows.Input.Key.Down) DecrementValue();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that is not a whole number, including an empty box, is replaced by the current
            // Value, so the box cannot be left blank. That reassignment re-enters this handler
            // once, now with valid text.
            if (int.TryParse(ValueBox.Text, out var newVal))
            {
                Value = newVal; // actualiza la propiedad con clamp
                // Si el clamp deja Value como estaba, nada reescribe el texto fuera de rango
                if (Value != newVal) ValueBox.Text = Value.ToString();
            }
            else
            {
                // Si el texto no es válido, revertir al valor anterior
                ValueBox.Text = Value.ToString();
            }

            // Mantener el cursor al final
            ValueBox.SelectionStart = ValueBox.Text.Length;
        }
    }
    #nullable restore
}
