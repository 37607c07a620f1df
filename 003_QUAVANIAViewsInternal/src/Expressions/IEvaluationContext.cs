/*
 * Supplies what expression evaluation takes from outside: conversion, format providers, and
 * function and variable lookups that report success through a bool with an out value.
 */
using System;

namespace QUAVANIA.Views.Internal.Expressions
{
	public interface IEvaluationContext
	{
		object ConvertTo(object value, Type type, IEvaluationNode node);

		IFormatProvider GetFormatProvider(object value);

		bool GetFunctionValue(string function, object[] args, out object value);

		bool GetVariableValue(string variable, out object value);
	}
}
