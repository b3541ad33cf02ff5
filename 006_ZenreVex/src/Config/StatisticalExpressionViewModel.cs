using System.Windows.Input;
using Common;
using NCalc;
using NCalc.Domain;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits a statistical expression. Verify checks that the text parses and, when the expression
    /// must give true or false, that it is a comparison, a logical operation or a boolean value.
    /// </summary>
    public class StatisticalExpressionViewModel : ViewModelBase<StatisticalExpression>
    {
        private string value;
        private bool isVerified;

        /// <param name="startLevel">The expression is the whole condition of its editor, not a part of one.</param>
        public StatisticalExpressionViewModel(StatisticalExpression model, bool startLevel = false)
            : base(model ?? new StatisticalExpression())
        {
            VerifyCommand = new RelayCommand(Verify);
        }

        public bool ShouldBeBoolean { get; set; }

        public ICommand VerifyCommand { get; }

        /// <summary>
        /// A changed text has to be verified again.
        /// </summary>
        public string Value
        {
            get => value;
            set
            {
                this.value = value;
                IsVerified = false;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public bool IsVerified
        {
            get => isVerified;
            private set
            {
                isVerified = value;
                RaisePropertyChanged(nameof(IsVerified));
            }
        }

        public override void SetModel(StatisticalExpression model)
        {
            Value = model.Value;
        }

        public override StatisticalExpression GetModel(StatisticalExpression model)
        {
            model.Value = Value;
            return model;
        }

        private void Verify()
        {
            var expression = new Expression(Value ?? "", EvaluateOptions.NoCache);
            IsVerified = !string.IsNullOrWhiteSpace(Value) && !expression.HasErrors() && (!ShouldBeBoolean || IsBoolean(expression.ParsedExpression));
        }

        private static bool IsBoolean(LogicalExpression expression)
        {
            switch (expression)
            {
                case BinaryExpression binary:
                    return binary.Type == BinaryExpressionType.And || binary.Type == BinaryExpressionType.Or
                           || binary.Type == BinaryExpressionType.Equal || binary.Type == BinaryExpressionType.NotEqual
                           || binary.Type == BinaryExpressionType.Greater || binary.Type == BinaryExpressionType.GreaterOrEqual
                           || binary.Type == BinaryExpressionType.Lesser || binary.Type == BinaryExpressionType.LesserOrEqual;
                case UnaryExpression unary:
                    return unary.Type == UnaryExpressionType.Not;
                case ValueExpression constant:
                    return constant.Type == NCalc.Domain.ValueType.Boolean;
                default:
                    return false;
            }
        }
    }
}
