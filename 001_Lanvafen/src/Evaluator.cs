/*
 * Recursive descent over a character index passed by ref: Eval starts ParseSum, which builds on
 * ParseProduct, which builds on ParseUnary and ParseAtom, so each level binds tighter than its
 * caller and a parenthesis restarts at ParseSum. Each parser moves pos past what it used and stops
 * on the first character it cannot use, which its caller then inspects. The symbols × and ÷ and
 * full-width parentheses are accepted beside the ASCII ones.
 */
using System;
using System.Globalization;

/// <summary>
/// Evaluates the arithmetic formulas the server sends for task rewards (e.g. the daily check-in
/// score "10+天数*2" after the day number is put in): numbers, + - * / %, unary minus and
/// parentheses, with the usual precedence.
/// </summary>
public static class Evaluator
{
    public static double Eval(string expression)
    {
        // Null or blank input yields 0 rather than an error.
        if (string.IsNullOrWhiteSpace(expression))
        {
            return 0;
        }
        int pos = 0;
        double value = ParseSum(expression, ref pos);
        SkipSpaces(expression, ref pos);
        // Anything left after the sum, such as the ')' in "2)" or the 'x' in "3x", is rejected
        // instead of ignored.
        if (pos < expression.Length)
        {
            throw new FormatException("Unexpected '" + expression[pos] + "' in formula: " + expression);
        }
        return value;
    }

    static double ParseSum(string s, ref int pos)
    {
        double value = ParseProduct(s, ref pos);
        while (true)
        {
            SkipSpaces(s, ref pos);
            if (pos >= s.Length) return value;
            char op = s[pos];
            if (op != '+' && op != '-') return value;
            pos++;
            double right = ParseProduct(s, ref pos);
            // The loop folds left to right, so "8-3-2" gives (8-3)-2 = 3.
            value = op == '+' ? value + right : value - right;
        }
    }

    static double ParseProduct(string s, ref int pos)
    {
        double value = ParseUnary(s, ref pos);
        while (true)
        {
            SkipSpaces(s, ref pos);
            if (pos >= s.Length) return value;
            char op = s[pos];
            if (op != '*' && op != '/' && op != '%' && op != '×' && op != '÷') return value;
            pos++;
            // Operands come from ParseUnary, so in "10+3*2" this level gives 3*2 = 6 before
            // ParseSum adds 10, making 16.
            double right = ParseUnary(s, ref pos);
            switch (op)
            {
                case '*':
                case '×':
                    value *= right;
                    break;
                case '/':
                case '÷':
                    value /= right;
                    break;
                default:
                    // On doubles the remainder takes the sign of the left operand, so "-7%3" gives
                    // -1; dividing by zero gives infinity or NaN instead of throwing.
                    value %= right;
                    break;
            }
        }
    }

    static double ParseUnary(string s, ref int pos)
    {
        SkipSpaces(s, ref pos);
        if (pos < s.Length && (s[pos] == '-' || s[pos] == '+'))
        {
            bool negative = s[pos] == '-';
            pos++;
            // Signs may stack: "--2" gives 2, and "-2*3" negates only the 2 before the product
            // gives -6.
            double v = ParseUnary(s, ref pos);
            return negative ? -v : v;
        }
        return ParseAtom(s, ref pos);
    }

    static double ParseAtom(string s, ref int pos)
    {
        SkipSpaces(s, ref pos);
        if (pos >= s.Length)
        {
            throw new FormatException("Formula ends early: " + s);
        }
        if (s[pos] == '(' || s[pos] == '（')
        {
            pos++;
            double v = ParseSum(s, ref pos);
            SkipSpaces(s, ref pos);
            if (pos >= s.Length || (s[pos] != ')' && s[pos] != '）'))
            {
                throw new FormatException("Missing ')' in formula: " + s);
            }
            pos++;
            return v;
        }
        int start = pos;
        // The dots are not counted here; double.Parse then throws on a run such as "1.2.3".
        while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.'))
        {
            pos++;
        }
        if (start == pos)
        {
            throw new FormatException("Number expected at '" + s[pos] + "' in formula: " + s);
        }
        return double.Parse(s.Substring(start, pos - start), CultureInfo.InvariantCulture);
    }

    static void SkipSpaces(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos]))
        {
            pos++;
        }
    }
}
