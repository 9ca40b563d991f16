/*
 * Builds nondeterministic automata from a tree of regular-expression nodes using a Thompson-style
 * construction. Each node's MkNfa first builds its children's automata. It then copies their
 * transition lists into a new Nfa and wires the pieces together with edges labelled default(T0),
 * which these classes use as the epsilon label. Every state number comes from the single
 * NameSource passed down the tree, so one call on the root draws all states of the whole automaton
 * from that source. ToString renders the tree as text with eps, ., | and * markers.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;

namespace ZalriLio.SqlPrompt.Parser.GrammarProcessor
{
    /// <summary>
    /// Root of the expression tree. Callers get an automaton by calling MkNfa on the top node, and
    /// each subclass decides which states it draws from names and how it links its children's
    /// automata.
    /// </summary>
    public abstract class Regex<T> where T : IEquatable<T>
    {
        public abstract Nfa<T> MkNfa(Nfa<T>.NameSource names);
    }
}

internal class EpsilonRegex<T0> : ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> where T0 : IEquatable<T0>
{
    public override ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> MkNfa(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>.NameSource names)
    {
        // Two new states joined by a single default(T0) edge, so the automaton moves from start to
        // exit without consuming a symbol.
        int start = names.next();
        int exit = names.next();
        ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> nfa = new ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>(start, exit);
        nfa.AddTrans(start, default(T0), exit);
        return nfa;
    }

    public override string ToString()
    {
        return "eps";
    }
}

internal class SymbolRegex<T0> : ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> where T0 : IEquatable<T0>
{
    private T0 symbol;

    public SymbolRegex(T0 sym)
    {
        this.symbol = sym;
    }

    public override ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> MkNfa(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>.NameSource names)
    {
        int start = names.next();
        int exit = names.next();
        ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> nfa = new ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>(start, exit);
        // Same two-state shape as the epsilon case, but the edge carries the stored symbol, so
        // reaching exit consumes exactly that one symbol.
        nfa.AddTrans(start, this.symbol, exit);
        return nfa;
    }

    public override string ToString()
    {
        return this.symbol.ToString();
    }
}

internal class ConcatRegex<T0> : ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> where T0 : IEquatable<T0>
{
    private ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> first;

    private ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> second;

    public ConcatRegex(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> r1, ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> r2)
    {
        this.first = r1;
        this.second = r2;
    }

    public override ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> MkNfa(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>.NameSource names)
    {
        // The first child is built before the second, so its states are drawn from names first. No
        // new states are created here, since the result reuses the first child's start and the
        // second child's exit.
        Nfa<T0> firstNfa = this.first.MkNfa(names);
        Nfa<T0> secondNfa = this.second.MkNfa(names);
        ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> nfa = new ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>(firstNfa.Start, secondNfa.Exit);
        foreach (KeyValuePair<int, List<ZalriLio.SqlPrompt.Parser.GrammarProcessor.Transition<T0>>> entry in firstNfa.Trans)
        {
            nfa.AddTrans(entry);
        }
        foreach (KeyValuePair<int, List<ZalriLio.SqlPrompt.Parser.GrammarProcessor.Transition<T0>>> entry in secondNfa.Trans)
        {
            nfa.AddTrans(entry);
        }
        // This bridge is the only link between the two parts; without it the second automaton
        // could not be reached from the start. For a . b the path is the a-edge, the epsilon
        // bridge, then the b-edge.
        nfa.AddTrans(firstNfa.Exit, default(T0), secondNfa.Start);
        return nfa;
    }

    public override string ToString()
    {
        return this.first.ToString() + " . " + this.second.ToString();
    }
}

internal class AlternationRegex<T0> : ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> where T0 : IEquatable<T0>
{
    private ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> first;

    private ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> second;

    public AlternationRegex(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> r1, ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> r2)
    {
        this.first = r1;
        this.second = r2;
    }

    public override string ToString()
    {
        return this.first.ToString() + " | " + this.second.ToString();
    }

    public override ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> MkNfa(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>.NameSource names)
    {
        Nfa<T0> firstNfa = this.first.MkNfa(names);
        Nfa<T0> secondNfa = this.second.MkNfa(names);
        int start = names.next();
        int exit = names.next();
        ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> nfa = new ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>(start, exit);
        foreach (KeyValuePair<int, List<ZalriLio.SqlPrompt.Parser.GrammarProcessor.Transition<T0>>> entry in firstNfa.Trans)
        {
            nfa.AddTrans(entry);
        }
        foreach (KeyValuePair<int, List<ZalriLio.SqlPrompt.Parser.GrammarProcessor.Transition<T0>>> entry in secondNfa.Trans)
        {
            nfa.AddTrans(entry);
        }
        // Start forks by epsilon into both children and both exits join at the new exit, so an
        // input reaching exit has passed through one of the two branches.
        nfa.AddTrans(start, default(T0), firstNfa.Start);
        nfa.AddTrans(start, default(T0), secondNfa.Start);
        nfa.AddTrans(firstNfa.Exit, default(T0), exit);
        nfa.AddTrans(secondNfa.Exit, default(T0), exit);
        return nfa;
    }
}

internal class StarRegex<T0> : ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> where T0 : IEquatable<T0>
{
    private ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> inner;

    public StarRegex(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Regex<T0> r)
    {
        this.inner = r;
    }

    public override string ToString()
    {
        return this.inner.ToString() + " * ";
    }

    public override ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> MkNfa(ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>.NameSource names)
    {
        Nfa<T0> innerNfa = this.inner.MkNfa(names);
        int state = names.next();
        // One state serves as both start and exit, so the empty input is accepted at once. For a *
        // the path goes from state, by epsilon into a's start, along the a-edge to a's exit, then
        // by epsilon back to state, and it can repeat any number of times.
        ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0> nfa = new ZalriLio.SqlPrompt.Parser.GrammarProcessor.Nfa<T0>(state, state);
        foreach (KeyValuePair<int, List<ZalriLio.SqlPrompt.Parser.GrammarProcessor.Transition<T0>>> entry in innerNfa.Trans)
        {
            nfa.AddTrans(entry);
        }
        nfa.AddTrans(state, default(T0), innerNfa.Start);
        nfa.AddTrans(innerNfa.Exit, default(T0), state);
        return nfa;
    }
}
