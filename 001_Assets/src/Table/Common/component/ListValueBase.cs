/*
 * Internal list-wrapper contract: add, remove by value or by predicate, and check membership.
 */
using System;
using System.Collections.Generic;

internal interface ListValueBase <T>
{
    List<T> ListData { get; }
    void Add(T value);
    void Remove(T value);
    bool IsHave(T value);
    void Remove(Predicate<T> func);
}
