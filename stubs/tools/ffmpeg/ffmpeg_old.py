#!/usr/bin/env python3
# Stands in for tools\ffmpeg\ffmpeg.exe and aac.dll, the two 2010 (SVN) ffmpeg builds PSP Video Converter ships
# (both are sh wrappers that exec this with the build's copy of python3 named ffmpeg, so that from its start this run
# is a process named "ffmpeg", as ffmpeg.exe is: SetPriority, Timer1Tick and killffmpeg find it). It turns the 2010
# command line into one for Debian's /usr/bin/ffmpeg and runs that as its child (which inherits the priority set on
# this process; killing it ends this run), and gives the log back in the 2010 form: a probe (`-i file` alone) prints the old header
# ("Stream #0.1(eng): Audio: aac, 44100 Hz, ..."), an encode prints progress with "time=12.34" in seconds.
# AviSynth inputs (.avs) are read as the table of calls in SOURCES/CALLS (variables, `.` chains, `last` implicit,
# Import, ++) and become ffmpeg inputs plus a -filter_complex graph; other calls are skipped with a line on stderr.
import json, os, re, signal, subprocess, sys

FF = '/usr/bin/ffmpeg'
BANNER = 'FFmpeg version SVN-r23607, Copyright (c) 2000-2010 the FFmpeg developers'
INS, FR, SRCS, N = [], [], [], [0]  # ffmpeg inputs (arg lists), graph fragments (ins, text, outs), sources


def warn(m): sys.stderr.write('[avs] %s\r\n' % m)
def g(x): return ('%.6f' % x).rstrip('0').rstrip('.')


def ci(p):  # a Windows path on this machine: '\' -> '/', names found without case as on NTFS
    p = p.replace('\\', '/')
    if os.path.exists(p) or not p.startswith('/'): return p
    cur = '/'
    for part in p.strip('/').split('/'):
        nxt = os.path.join(cur, part)
        if not os.path.exists(nxt) and os.path.isdir(cur):
            nxt = next((os.path.join(cur, n) for n in os.listdir(cur) if n.lower() == part.lower()), nxt)
        cur = nxt
    return cur


def probe(f):
    r = subprocess.run([FF.replace('ffmpeg', 'ffprobe'), '-v', 'error', '-of', 'json', '-show_entries', 'stream=codec_type,'
                        'r_frame_rate,nb_frames,duration,width,height,sample_rate,channels:format=duration', f], capture_output=True)
    return json.loads(r.stdout or '{}')


def inp(args):
    if args not in INS: INS.append(args)
    return INS.index(args)


def lab(k): N[0] += 1; return '%s%d' % (k, N[0])
def F(ins, text, k): o = lab(k); FR.append((list(ins), text, [o])); return o


class Clip(dict): pass  # v, a: stream labels; fps, n (frames), w, h, ar, ch, rgba


def V(c, t, **m): return Clip(c, v=F([c['v']], t, 'v'), **m) if c.get('v') and t else Clip(c, **m)
def A(c, t, **m): return Clip(c, a=F([c['a']], t, 'a'), **m) if c.get('a') and t else Clip(c, **m)


def graph(outs):  # the fragments the outputs need, unused outputs of those sunk
    need, todo = set(), list(outs)
    while todo:
        l = todo.pop()
        for k, f in enumerate(FR):
            if l in f[2] and k not in need: need.add(k); todo += f[0]
    used, parts = {i for k in need for i in FR[k][0]} | set(outs), []
    for k in sorted(need):
        ins, t, os_ = FR[k]
        parts.append(''.join('[%s]' % i for i in ins) + t + ''.join('[%s]' % o for o in os_))
        parts += ['[%s]%snullsink' % (o, o[0].replace('v', '')) for o in os_ if o not in used]
    return ';'.join(parts)


def esc(s):  # a value inside a filter option inside a filtergraph
    return re.sub(r"([\\'\[\],;])", r'\\\1', re.sub(r"([\\':])", r'\\\1', s))


class Args:
    def __init__(s, p, k): s.p, s.k = p, k
    def __call__(s, i, name, d=None): return s.k[name] if name in s.k else s.p[i] if i < len(s.p) else d


# ---- AviSynth calls -----------------------------------------------------------------------------------------
def src(path, video=True, audio=True, pre=()):
    j = probe(path); st = j.get('streams', [])
    vs, au = (next((x for x in st if x.get('codec_type') == t), None) for t in ('video', 'audio'))
    i = inp(list(pre) + ['-i', path]); SRCS.append(path)
    c = Clip(v=vs and video and '%d:v:0' % i or None, a=au and audio and '%d:a:0' % i or None)
    if vs:
        n, _, d = vs.get('r_frame_rate', '25/1').partition('/'); fps = float(n) / float(d or 1)
        dur = float(vs.get('duration') or j.get('format', {}).get('duration') or 0)
        c.update(fps=fps, n=int(vs.get('nb_frames') or 0) or round(dur * fps), w=vs.get('width'), h=vs.get('height'))
    if au: c.update(ar=int(au.get('sample_rate') or 44100), ch=au.get('channels'))
    return c


def dss(s, a):
    c, f = src(s.path(a(0, 'file')), a(4, 'video', True), a(3, 'audio', True)), a(1, 'fps')
    return cfps(s, c, Args([f], {})) if f else c


def imgsrc(s, a):
    f, st, en, fps = s.path(a(0, 'file')), int(a(1, 'start', 0)), int(a(2, 'end', 1000)), float(a(3, 'fps', 24))
    c = src(f, pre=['-loop', '1', '-framerate', g(fps), '-t', g((en - st + 1) / fps)])
    return V(c, 'format=rgba', fps=fps, n=en - st + 1, rgba=str(a(6, 'pixel_type', '')).upper() == 'RGB32')


def blank(s, a):
    t = a.p.pop(0) if a.p and isinstance(a.p[0], Clip) else Clip()
    n, w, h = int(a(0, 'length', t.get('n') or 240)), int(a(1, 'width', t.get('w') or 640)), int(a(2, 'height', t.get('h') or 480))
    fps = float(a(4, 'fps', t.get('fps') or 24)) / float(a(5, 'fps_denominator', 1))
    ar, col = int(a(6, 'audio_rate', t.get('ar') or 44100)), a(9, 'color', 0)
    rgb = str(a(3, 'pixel_type', 'RGB32' if t.get('rgba') else '')).upper() == 'RGB32'
    v = 'color=c=0x%06X%s:s=%dx%d:r=%s,trim=end_frame=%d%s' % (col & 0xFFFFFF, '@' + g((col >> 24 & 255) / 255) if rgb else '',
                                                             w, h, g(fps), n, ',format=rgba' if rgb else '')
    return Clip(v=F([], v, 'v'), a=F([], 'anullsrc=r=%d:cl=stereo,atrim=duration=%s' % (ar, g(n / fps)), 'a'),
                fps=fps, n=n, w=w, h=h, ar=ar, ch=2, rgba=rgb)


def tone(s, a):
    d, fr, ar, ch, lv = float(a(0, 'length', 10)), a(1, 'frequency', 440), int(a(2, 'samplerate', 48000)), int(a(3, 'channels', 2)), a(5, 'level', 1)
    t = 'anullsrc=r=%d' % ar if str(a(4, 'type', '')).lower() == 'silence' else 'sine=f=%s:r=%d' % (g(fr), ar)
    return Clip(a=F([], '%s,atrim=duration=%s,volume=%s,aformat=channel_layouts=%s' % (
        t, g(d), g(lv), 'mono' if ch == 1 else 'stereo'), 'a'), ar=ar, ch=min(ch, 2))


def trim(s, c, a):
    f0, f1, fps = int(a(0, 'first_frame', 0)), int(a(1, 'last_frame', 0)), c.get('fps')
    end = None if f1 == 0 else f0 - f1 if f1 < 0 else f1 + 1  # Trim(f, -n): n frames; Trim(f, 0): to the end
    c = V(c, 'trim=start_frame=%d%s,setpts=PTS-STARTPTS' % (f0, ':end_frame=%d' % end if end else ''), n=(end or c.get('n') or f0) - f0)
    return A(c, fps and 'atrim=start=%s%s,asetpts=PTS-STARTPTS' % (g(f0 / fps), ':end=' + g(end / fps) if end else ''))


def crop(s, c, a):
    l, t, w, h = (int(a(i, k, 0)) for i, k in enumerate(('left', 'top', 'width', 'height')))
    cw, ch = c.get('w'), c.get('h')
    return V(c, 'crop=%s:%s:%d:%d' % (w if w > 0 else 'iw-%d-%d' % (l, -w), h if h > 0 else 'ih-%d-%d' % (t, -h), l, t),
             w=w if w > 0 else cw and cw - l + w, h=h if h > 0 else ch and ch - t + h)


RS = dict(bicubic='bicubic', bilinear='bilinear', lanczos='lanczos', lanczos4='lanczos:param0=4', spline16='spline',
          spline36='spline', spline64='spline', point='neighbor', gauss='gauss', sinc='sinc', blackman='lanczos')


def resize(k):
    def f(s, c, a):  # Resize(w, h[, b, c (bicubic)], src_left, src_top, src_width, src_height)
        w, h, o = int(a(0, 'target_width')), int(a(1, 'target_height')), 4 if k == 'bicubic' else 2
        sa = [a(o + i, n) for i, n in enumerate(('src_left', 'src_top', 'src_width', 'src_height'))]
        if any(x is not None for x in sa): c = crop(s, c, Args([int(x or 0) for x in sa], {}))
        return V(c, 'scale=%d:%d:flags=%s,setsar=1' % (w, h, RS[k]), w=w, h=h)
    return f


def borders(s, c, a):
    l, t, r, b = (int(a(i, k, 0)) for i, k in enumerate(('left', 'top', 'right', 'bottom')))
    return V(c, 'pad=iw+%d:ih+%d:%d:%d:color=0x%06X' % (l + r, t + b, l, t, a(4, 'color', 0) & 0xFFFFFF),
             w=c.get('w') and c['w'] + l + r, h=c.get('h') and c['h'] + t + b)


def tweak(s, c, a):
    hue, sat, bri, con = (float(a(i, k, d)) for i, (k, d) in enumerate((('hue', 0), ('sat', 1), ('bright', 0), ('cont', 1))))
    t = ['eq=brightness=%s:contrast=%s:saturation=%s' % (g(bri / 255), g(con), g(sat))] if (bri, con, sat) != (0, 1, 1) else []
    return V(c, ','.join(t + (['hue=h=%s' % g(hue)] if hue else [])))


def sharp(k, d=0):  # Sharpen(amount), Blur(amount) = Sharpen(-amount), aWarpSharp(depth)
    def f(s, c, a):
        x = max(-2.0, min(5.0, k * float(a(0, 'depth' if d else 'amount', d))))
        return V(c, x and 'unsharp=5:5:%s:5:5:%s' % (g(x), g(x / 2)))
    return f


def fade(io):
    def f(s, c, a):
        n, col, fps = int(a(0, 'num_frames', 0)), a(1, 'color', 0) & 0xFFFFFF, float(a(2, 'fps', 0)) or c.get('fps') or 25
        for d in io:
            if d == 'out' and not c.get('n'): warn('FadeOut: clip length unknown, skipped'); continue
            st = 0 if d == 'in' else max(0, c['n'] - n)
            c = V(c, 'fade=t=%s:s=%d:n=%d:color=0x%06X%s' % (d, st, n, col, ':alpha=1' if c.get('rgba') else ''))
            c = A(c, 'afade=t=%s:st=%s:d=%s' % (d, g(st / fps), g(n / fps)))
        return c
    return f


def turn(t, swap): return lambda s, c, a: V(c, t, **(dict(w=c.get('h'), h=c.get('w')) if swap else {}))
def acol(v): return '&H%02X%02X%02X%02X' % (v >> 24 & 255, v & 255, v >> 8 & 255, v >> 16 & 255)  # $AARRGGBB -> ASS


def textsub(s, c, a):  # TextSub(file) plus Subtitle()-style named args (see the report)
    f, k, st = s.path(a(0, 'file')), dict(a.k), []
    if f.lower().endswith(('.idx', '.sub')): return vobsub(s, c, a)
    if 'align' in k: k['align'] = [1, 2, 3, 9, 10, 11, 5, 6, 7][int(k['align']) - 1]  # numpad -> SSA numbering
    for x, y in (('font', 'FontName'), ('size', 'FontSize'), ('spc', 'Spacing'), ('outline', 'Outline'),
                 ('shadow', 'Shadow'), ('align', 'Alignment'), ('margin', 'MarginV')):
        if x in k: st.append('%s=%s' % (y, g(k[x]) if isinstance(k[x], (int, float)) else k[x]))
    for x, y in (('text_color', 'PrimaryColour'), ('halo_color', 'OutlineColour'), ('shadow_color', 'BackColour')):
        if x in k: st.append('%s=%s' % (y, acol(k[x])))
    st += [k['force_style']] if 'force_style' in k else []
    return V(c, 'subtitles=filename=%s%s' % (esc(f), ':force_style=' + esc(','.join(st)) if st else ''))


def vobsub(s, c, a):
    i, s1, v1 = inp(['-i', re.sub(r'(?i)\.(sub|idx)$', '', s.path(a(0, 'file'))) + '.idx']), lab('v'), lab('v')
    FR.append((['%d:s:0' % i, c['v']], 'scale2ref', [s1, v1]))
    return Clip(c, v=F([v1, s1], 'overlay=eof_action=pass', 'v'))


def overlay(s, c, a):  # Overlay(base, overlay, x, y, mask, opacity): the overlay's alpha is used as its mask
    o, x, y, op = a(0, 'overlay'), a(1, 'x', 0), a(2, 'y', 0), float(a(4, 'opacity', 1.0))
    ov = F([o['v']], 'format=rgba' + (',colorchannelmixer=aa=%s' % g(op) if op < 1 else ''), 'v')
    return Clip(c, v=F([c['v'], ov], 'overlay=x=%s:y=%s' % (g(x), g(y)), 'v'))


def splice(x, y):  # a ++ b
    ks = [k for k in 'va' if x.get(k) and y.get(k)]
    if not ks: return x
    outs = [lab(k) for k in ks]
    FR.append(([x[k] for k in ks] + [y[k] for k in ks], 'concat=n=2:v=%d:a=%d' % ('v' in ks, 'a' in ks), outs))
    return Clip(x, n=(x.get('n') or 0) + (y.get('n') or 0), **dict(zip(ks, outs)))


def cfps(s, c, a):  # ChangeFPS/AssumeFPS/ConvertFPS(fps) or (numerator, denominator)
    r, d = a(0, 'numerator'), a(1, 'denominator', 1)
    f, n = float(r) / float(d), c.get('n') and c.get('fps')
    return V(c, 'fps=%s' % ('%d/%d' % (r, d) if d != 1 else g(f)), fps=f, n=n and round(c['n'] * f / c['fps']))


def delay(s, c, a):
    d = float(a(0, 'seconds', 0))
    return A(c, 'adelay=delays=%d:all=1' % round(d * 1000) if d > 0 else d < 0 and 'atrim=start=%s,asetpts=PTS-STARTPTS' % g(-d))


def downmix(s, c, a):  # as functions.avs: 5.1 mixes centre and surrounds in, 3-5 channels keep the front pair
    ch = c.get('ch') or 2
    return A(c, ch > 2 and ('pan=stereo|c0=0.2929*c0+0.2071*c2+0.2929*c4|c1=0.2929*c1+0.2071*c2+0.2929*c5' if ch >= 6
                            else 'pan=stereo|c0=c0|c1=c1'), ch=min(ch, 2))


def matrix(s, c, a):  # ColorMatrix(mode="Rec.709->Rec.601")
    m = [dict(zip(('601', '709', '240', 'fcc'), ('bt601', 'bt709', 'smpte240m', 'fcc')))[x]
         for x in re.findall(r'601|709|240|fcc', str(a(0, 'mode', 'Rec.709->Rec.601')).lower())]
    return V(c, len(m) == 2 and 'colormatrix=%s:%s' % tuple(m))


def normalize(s, c, a):  # as AviSynth: find the peak (a run of the graph so far), then raise it to full scale
    if not c.get('a'): return c
    o = F([c['a']], 'volumedetect', 'a')
    r = subprocess.run([FF, '-nostdin', '-hide_banner'] + [x for i in INS for x in i] + ['-filter_complex', graph([o]),
                        '-map', '[%s]' % o, '-f', 'null', '-'], stderr=subprocess.PIPE, stdin=subprocess.DEVNULL)
    FR.pop()
    m = re.search(r'max_volume: (-?[\d.]+) dB', r.stderr.decode('utf-8', 'replace'))
    return A(c, m and float(m.group(1)) < 0 and 'volume=%sdB' % g(-float(m.group(1))))


def info(k): return lambda s, c, a: c.get(k) or 0


SOURCES = dict(directshowsource=dss, avisource=dss, ffmpegsource2=dss, ffvideosource=dss, imagesource=imgsrc,
               wavsource=lambda s, a: src(s.path(a(0, 'file')), video=False), blankclip=blank, tone=tone,
               mpeg2source=lambda s, a: src(ci(open(s.path(a(0, 'd2v')), errors='replace').read().splitlines()[2].strip()), audio=False))
CALLS = dict(
    audiodub=lambda s, c, a: Clip(c, a=a(0, 'audio').get('a'), ar=a(0, 'audio').get('ar'), ch=a(0, 'audio').get('ch')),
    trim=trim, crop=crop, addborders=borders, tweak=tweak, reverse=lambda s, c, a: A(V(c, 'reverse'), 'areverse'),
    sharpen=sharp(2), blur=sharp(-2), awarpsharp=sharp(1 / 16., 16), awarpsharp2=sharp(1 / 16., 16),
    turnleft=turn('transpose=2', 1), turnright=turn('transpose=1', 1), turn180=turn('hflip,vflip', 0),
    flipvertical=turn('vflip', 0), fliphorizontal=turn('hflip', 0),
    fadein=fade(['in']), fadeout=fade(['out']), fadeio=fade(['in', 'out']), textsub=textsub, vobsub=vobsub, overlay=overlay,
    changefps=cfps, assumefps=cfps, convertfps=cfps, delayaudio=delay, downmixaudio=downmix,
    normalize=normalize,
    amplify=lambda s, c, a: A(c, 'volume=%s' % g(float(a(0, 'amount', 1)))),
    amplifydb=lambda s, c, a: A(c, 'volume=%sdB' % g(float(a(0, 'amount', 0)))),
    ssrc=lambda s, c, a: A(c, 'aresample=%d' % a(0, 'samplerate'), ar=a(0, 'samplerate')),
    killaudio=lambda s, c, a: Clip(c, a=None), killvideo=lambda s, c, a: Clip(c, v=None),
    yadif=lambda s, c, a: V(c, 'yadif'), colormatrix=matrix,
    deblock=lambda s, c, a: V(c, 'deblock=filter=strong:alpha=%s' % g(min(60, float(a(0, 'quant', 25))) / 120)),
    hqdn3d=lambda s, c, a: V(c, 'hqdn3d=%s' % g(float(a(0, 'ls', 4)))),
    framecount=info('n'), framerate=info('fps'), width=info('w'), height=info('h'), audiorate=info('ar'), audiochannels=info('ch'))
CALLS.update({k + 'resize': resize(k) for k in RS}, resampleaudio=CALLS['ssrc'],
             **{k: CALLS['yadif'] for k in ('fielddeinterlace', 'tomsmocomp', 'kerneldeint', 'leakkerneldeint', 'tdeint')})
QUIET = re.compile(r'load\w*plugin|setm\w+|convertto\w+|convertaudioto\w+|assume(tff|bff|\w+based)|showalpha$')
TOK = re.compile(r'(?P<sp>[ \t]+|\\[ \t]*\r?\n|\r?\n[ \t]*\\|#[^\n]*|/\*.*?\*/|\[\*.*?\*\])|(?P<nl>\r?\n)|'
                 r'(?P<s>""".*?"""|"[^"\n]*")|(?P<h>\$[0-9A-Fa-f]+)|(?P<n>\d+\.\d*|\.\d+|\d+)|(?P<id>[A-Za-z_]\w*)|'
                 r'(?P<op>\+\+|==|!=|<=|>=|&&|\|\||[-+*/%(),=.?:<>!{}])', re.S)


class Script:  # statements (one a line), `name = expr`, calls with positional and named args, `.` chains; function bodies skipped
    def __init__(s, path, env):
        s.dir, s.vars, s.t, s.i, pos = os.path.dirname(path), env, [], 0, 0
        b = open(path, 'rb').read()
        try: txt = b.decode('utf-8-sig')
        except UnicodeDecodeError: txt = b.decode('latin-1')
        while pos < len(txt):
            m = TOK.match(txt, pos)
            if not m: warn('bad character %r skipped' % txt[pos]); pos += 1; continue
            pos = m.end()
            if m.lastgroup != 'sp': s.t.append((m.lastgroup, m.group()))

    def path(s, p): return ci(os.path.join(s.dir, p.replace('\\', '/')))
    def peek(s, o=0): return s.t[s.i + o] if s.i + o < len(s.t) else (None, None)

    def run(s):
        while s.i < len(s.t):
            k, v = s.peek(); lv = v.lower()
            if k == 'nl' or lv in ('global', 'return'): s.i += 1; continue
            elif lv == 'function':
                while s.peek()[1] not in ('{', None): s.i += 1
                d = 0
                while s.i < len(s.t):
                    d += {'{': 1, '}': -1}.get(s.t[s.i][1], 0); s.i += 1
                    if d == 0: break
            elif k == 'id' and s.peek(1) == ('op', '='): s.i += 2; s.vars[lv] = s.expr()
            else:
                r = s.expr()
                if isinstance(r, Clip): s.vars['last'] = r
            if s.peek()[0] not in ('nl', None): raise SyntaxError('Script error: end of line expected')
        return s.vars.get('last')

    def expr(s):
        a = s.term()
        while s.peek()[1] in ('+', '-', '++'):
            op = s.t[s.i][1]; s.i += 1; b = s.term()
            a = splice(a, b) if isinstance(a, Clip) else a - b if op == '-' else a + b
        return a

    def term(s):
        a = s.unary()
        while s.peek()[1] in ('*', '/'):
            op = s.t[s.i][1]; s.i += 1; b = s.unary()
            a = a * b if op == '*' else a / b if float in (type(a), type(b)) else a // b
        return a

    def unary(s):
        if s.peek() == ('op', '-'): s.i += 1; return -s.unary()
        a = s.prim()
        while s.peek() == ('op', '.'):
            name = s.t[s.i + 1][1]; s.i += 2
            p, k = s.args() if s.peek() == ('op', '(') else ([], {})
            a = s.call(name, [a] + p, k)
        return a

    def prim(s):
        k, v = s.t[s.i]; s.i += 1; lv = v.lower()
        if k == 'n': return float(v) if '.' in v else int(v)
        if k == 's': return v[3:-3] if v.startswith('"""') else v[1:-1]
        if k == 'h': return int(v[1:], 16)
        if v == '(': e = s.expr(); s.i += 1; return e
        if lv in ('true', 'yes', 'false', 'no'): return lv in ('true', 'yes')
        if s.peek() == ('op', '('): return s.call(v, *s.args())
        return s.vars[lv] if lv in s.vars else s.call(v, [], {})

    def args(s):
        s.i += 1; p, k = [], {}
        while s.peek()[1] not in (')', None):
            if s.peek()[1] == ',' or s.peek()[0] == 'nl': s.i += 1
            elif s.peek()[0] == 'id' and s.peek(1) == ('op', '='): n = s.t[s.i][1].lower(); s.i += 2; k[n] = s.expr()
            else: p.append(s.expr())
        s.i += 1
        return p, k

    def call(s, name, p, k):
        n = re.sub(r'^(fade(in|out|io))[02]$', r'\1', name.lower())
        if n == 'import': return Script(s.path(p[0]), s.vars).run()
        if n in SOURCES: return SOURCES[n](s, Args(p, k))
        c = p.pop(0) if p and isinstance(p[0], Clip) else s.vars.get('last')
        if n in CALLS and c is not None: return CALLS[n](s, c, Args(p, k))
        if not QUIET.match(n): warn('%s() has no ffmpeg filter here: skipped' % name)
        return c


# ---- the 2010 command line ----------------------------------------------------------------------------------
NOVAL = {'-y', '-an', '-vn', '-sn', '-sameq', '-shortest', '-re', '-hide_banner', '-nostdin', '-deinterlace'}
PRE_I = {'-f', '-ss', '-itsoffset', '-loop', '-framerate'}  # the rest before -i applies to the output
VC = {'libxvid': 'mpeg4', 'xvid': 'mpeg4', 'h264': 'libx264', 'x264': 'libx264'}
AC = {'libfaac': 'aac', 'faac': 'aac', 'libfaad': 'pcm_s16le', 'mp3': 'libmp3lame', 'vorbis': 'libvorbis'}
ME = {'epzs': 'dia', 'hex': 'hex', 'umh': 'umh', 'full': 'esa', 'tesa': 'tesa'}  # as 2010's libx264 wrapper
F2 = {'wpred': 'weightb', 'mixed_refs': 'mixed-refs', 'dct8x8': '8x8dct', 'fastpskip': 'fast-pskip', 'mbtree': 'mbtree'}
X264P = 'ultrafast superfast veryfast faster fast medium slow slower veryslow placebo'.split()
VPRE = {'hq': 'slow', 'normal': 'medium', 'default': 'medium', 'max': 'placebo', 'fastfirstpass': 'fast'}
CMPS = 'sad sse satd dct psnr bit rd zero vsad vsse nsse dctmax chroma'.split()
AONLY = ('.wav', '.m4a', '.mp3', '.aac', '.ac3', '.ogg', '.mp2', '.wma', '.aa3', '.flac')


def kb(v):  # "96kb" -> "96k"; a bare number under 1000 meant kbit/s
    v = re.sub(r'(?i)^([\d.]+)\s*k(b|bits?)?(/s)?$', r'\1k', v)
    return v + 'k' if v.isdigit() and int(v) < 1000 else v


def conv(opts, remap):
    """2010 output options -> (options, video filters, audio filters) for Debian's ffmpeg"""
    vc = next((VC.get(v, v) for o, v in reversed(opts) if o == '-vcodec'), '')
    x264, ex, r, vf, af, pad, crop, db, size = vc == 'libx264', [], [], [], [], {}, {}, {}, None
    for o, v in opts:  # -fpre: a preset file of name=value lines
        ex += [('-' + a.strip(), b.strip()) for a, _, b in (l.partition('=') for l in open(ci(v))) if b.strip()] if o == '-fpre' else [(o, v)]
    for o, v in ex:
        k = o[1:]
        if k == 'vcodec': r += ['-c:v', vc]
        elif k == 'acodec': r += ['-c:a', AC.get(v, v)]
        elif k in ('b', 'ab'): r += ['-b:' + ('a' if k == 'ab' else 'v'), kb(v)]
        elif k == 'vol': af.append('volume=%s' % g(int(v) / 256))
        elif k == 'sameq': r += ['-crf', '18'] if x264 else ['-q:v', '1']
        elif k == 'qscale': r += ['-q:v', v]
        elif k == 'crf': r += ['-crf', v] if x264 else ['-q:v', str(max(1, round(float(v) * 31 / 51)))]
        elif k in ('qmin', 'qmax'): r += [o, v if x264 else str(min(31, int(v)))]
        elif re.match(r'(pad|crop)(top|bottom|left|right|color)$', k): (pad if k[0] == 'p' else crop)[k[3 + (k[0] == 'c'):]] = v
        elif k == 's': size = v
        elif k == 'deinterlace': vf.append('yadif')
        elif k == 'map':
            m = re.match(r'(\d+)[.:](\d+)', v)
            if m and int(m.group(1)) in remap: r += ['-map', '%d:%s' % (remap[int(m.group(1))], m.group(2))]
        elif k in ('vframes', 'aframes'): r += ['-frames:' + k[0], v]
        elif k == 'me_method': r += ['-motion-est', ME.get(v, 'hex')] if x264 else ['-motion_est', {'zero': 'zero', 'x1': 'xone'}.get(v, 'epzs')]
        elif k == 'flags2':
            if x264: r += [x for f, y in F2.items() for x in ('-' + y, str(int('+' + f in v)))]
        elif k == 'flags':
            v = re.sub(r'[+-]loop\b', '', v)
            if v.strip('+-'): r += [o, v]
        elif k in ('deblockalpha', 'deblockbeta'): db[k] = v
        elif k == 'directpred':
            if x264: r += ['-direct-pred', {'0': 'none', '1': 'spatial', '2': 'temporal', '3': 'auto'}.get(v, v)]
        elif k == 'partitions':
            if x264: r += [o, ','.join(re.findall(r'\+part([ipb]\dx\d)', v)) or 'none']
        elif k == 'cmp':
            if v.lstrip('+') in CMPS: r += [o, v.lstrip('+')]
        elif k == 'vpre':
            v = VPRE.get(v, v.replace('_firstpass', ''))
            r += ['-preset', v] if v in X264P else ['-profile:v', 'main' if v == 'main' else 'baseline'] if v in ('baseline', 'main', 'ipod320', 'ipod640') else []
        elif (k == 'coder' and not x264) or (k in ('mbd', 'dia_size', 'bidir_refine') and x264): pass
        else: r += [o] + ([v] if v is not None else [])
    if db and x264: r += ['-deblock', '%s:%s' % (db.get('deblockalpha', 0), db.get('deblockbeta', 0))]
    if vc in ('libx264', 'mpeg4') and '-pix_fmt' not in r: r += ['-pix_fmt', 'yuv420p']
    if crop:
        l, t, rr, b = (int(crop.get(x, 0)) for x in ('left', 'top', 'right', 'bottom'))
        vf.append('crop=iw-%d:ih-%d:%d:%d' % (l + rr, t + b, l, t))
    if size: vf.append('scale=s=%s,setsar=1' % size)  # 2010's -s kept square pixels
    if pad:
        l, t, rr, b = (int(pad.get(x, 0)) for x in ('left', 'top', 'right', 'bottom'))
        vf.append('pad=iw+%d:ih+%d:%d:%d:color=0x%s' % (l + rr, t + b, l, t, pad.get('color', '000000').lstrip('#')))
    return r, vf, af


def oldlog(line):  # today's log line -> the 2010 one
    line = re.sub(r'#(\d+):(\d+)(\[0x[0-9a-fA-F]+\])?', r'#\1.\2', line)
    m = re.match(r'\s*(Stream #\S+?: (?:Video|Audio|Subtitle|Data|Attachment): )(.*)', line)
    if m:
        t, u = m.group(2), None
        while t != u: u, t = t, re.sub(r'\s*\([^()]*\)', '', t)
        return '    ' + m.group(1) + t.replace('SAR ', 'PAR ')
    if 'time=' in line and ('frame=' in line or 'size=' in line):
        line = re.sub(r'time=\s*-?(\d+):(\d+):([\d.]+)', lambda m: 'time=%.2f' % (
            int(m.group(1)) * 3600 + int(m.group(2)) * 60 + float(m.group(3))), line).replace('time=N/A', 'time=0.00')
        line = re.sub(r'\s*speed=\s*\S+', '', re.sub(r'fps=\s*([\d.]+)', lambda m: 'fps=%3d' % float(m.group(1)), line))
    return line


def probe_mode(ins):
    out = [BANNER]
    for j, (pre, f) in enumerate(ins):
        if f.lower().endswith('.avs') and os.path.exists(ci(f)):
            c = Script(ci(f), {}).run() or Clip()
            if c.get('n') and c.get('fps'):
                t, r = c['n'] / c['fps'], ('%.2f' % c['fps']).rstrip('0').rstrip('.')
                out += ["Input #%d, avs, from '%s':" % (j, f), '  Duration: %02d:%02d:%05.2f, start: 0.000000, bitrate: N/A' % (t // 3600, t % 3600 // 60, t % 60)]
                if c.get('v'): out.append('    Stream #%d.0: Video: rawvideo, yv12, %sx%s, %s tbr, %s tbn, %s tbc' % (j, c.get('w'), c.get('h'), r, r, r))
                if c.get('a'): out.append('    Stream #%d.%d: Audio: pcm_s16le, %s Hz, %s, s16' % (j, 1 if c.get('v') else 0, c.get('ar'), {1: 'mono', 2: 'stereo'}.get(c.get('ch'), '%s channels' % c.get('ch'))))
                continue
            f = SRCS[0] if SRCS else f
        r = subprocess.run([FF, '-hide_banner', '-nostdin'] + pre + ['-i', ci(f)], stderr=subprocess.PIPE, stdin=subprocess.DEVNULL)
        out += [re.sub(r'(Input |Stream )#0([.,])', r'\g<1>#%d\2' % j, oldlog(l)) for l in r.stderr.decode('utf-8', 'replace').splitlines()
                if not l.startswith('At least one output')]
    sys.stderr.write('\r\n'.join(out + ['At least one output file must be specified']) + '\r\n')
    return 1


def main(argv):
    ins, outs, pend, opts, y, i = [], [], [], [], False, 0
    while i < len(argv):
        a = argv[i]
        if a == '-i' and i + 1 < len(argv):
            ins.append(([x for o, v in pend if o in PRE_I for x in (o, v)], argv[i + 1]))
            opts += [(o, v) for o, v in pend if o not in PRE_I]; pend = []; i += 2
        elif a == '-y': y = True; i += 1
        elif a.startswith('-') and len(a) > 1:
            pend.append((a, None if a in NOVAL else argv[i + 1] if i + 1 < len(argv) else '')); i += 1 if a in NOVAL else 2
        else: outs.append((opts + pend, a)); opts, pend = [], []; i += 1
    if not outs: return probe_mode(ins)
    sys.stderr.write(BANNER + '\r\n')
    remap, clips = {}, []
    for j, (pre, f) in enumerate(ins):
        if f.lower().endswith('.avs'): clips.append(Script(ci(f), {}).run() or Clip())
        else: remap[j] = inp(pre + ['-i', ci(f)])
    cmd = [FF, '-nostdin', '-hide_banner'] + (['-y'] if y else []) + [x for a in INS for x in a]
    for o, f in outs:
        (r, vf, af), names, maps = conv(o, remap), [x for x, _ in o], []
        for c in clips:  # an .avs input: map its clip's streams, the old -s/-pad/-vol filters appended to the graph
            if c.get('v') and '-vn' not in names and not f.lower().endswith(AONLY):
                maps.append(F([c['v']], ','.join(vf), 'v') if vf else c['v'])
            if c.get('a') and '-an' not in names and not f.lower().endswith(('.jpg', '.png', '.bmp')):
                maps.append(F([c['a']], ','.join(af), 'a') if af else c['a'])
        gr = graph([m for m in maps if ':' not in m])
        cmd += (['-filter_complex', gr] if gr else []) + [x for m in maps for x in ('-map', m if ':' in m else '[%s]' % m)]
        if not clips: cmd += (['-vf', ','.join(vf)] if vf else []) + (['-af', ','.join(af)] if af else [])
        cmd += r + [ci(f)]
    if os.environ.get('PSPVC_FFMPEG_DEBUG'): sys.stderr.write(' '.join(cmd) + '\r\n')
    p = subprocess.Popen(cmd, stderr=subprocess.PIPE)
    for s in (signal.SIGTERM, signal.SIGINT, signal.SIGHUP): signal.signal(s, lambda n, _: p.send_signal(n))
    buf = b''
    while True:  # the child's log, line by line ("\r" ends progress lines), rewritten; "\n" becomes "\r\n"
        d = os.read(p.stderr.fileno(), 65536)
        if not d: break
        parts = re.split(rb'(\r\n|\r|\n)', buf + d); buf = parts.pop()
        os.write(2, b''.join(oldlog(parts[k].decode('utf-8', 'replace')).encode() + (b'\r' if parts[k + 1] == b'\r' else b'\r\n')
                             for k in range(0, len(parts), 2)))
    os.write(2, oldlog(buf.decode('utf-8', 'replace')).encode())
    rc = p.wait()
    return rc if rc >= 0 else 128 - rc


if __name__ == '__main__':
    try: sys.exit(main(sys.argv[1:]))
    except Exception as e: sys.stderr.write('%s\r\nffmpeg stand-in: %s: %s\r\n' % (BANNER, type(e).__name__, e)); sys.exit(1)
